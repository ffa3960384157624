using VoiceTools.Core.ViewModels;
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage_CustomPhrases
    {
        public SettingsPage_CustomPhrases()
        {
            InitializeComponent();

            BindingContext = new SettingsCustomPhrasesViewModel (
                Ioc.Resolve<Services.Interfaces.ISettingsService>()
                );
        }

        // When the user goes to the Settings page, the first control
        // they can interact with is the Custom Phrases editor.
        protected override void OnAppearing()
        {
            base.OnAppearing();

            Phrases.Focus();
        }
    }
}
