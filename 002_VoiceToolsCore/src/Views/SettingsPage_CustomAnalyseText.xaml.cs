/*
 * Page bound directly to the settings service resolved from the container, which moves keyboard
 * focus to its AnalyseText control each time it appears.
 */
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage_CustomAnalyseText
    {
        public SettingsPage_CustomAnalyseText()
        {
            InitializeComponent();

            BindingContext = Ioc.Resolve<Services.Interfaces.ISettingsService>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            AnalyseText.Focus();
        }
    }
}
