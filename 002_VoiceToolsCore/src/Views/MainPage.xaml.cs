/*
 * Main Shell page whose layout is compiled from XAML and built when it is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : Xamarin.Forms.Shell
    {
        public MainPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Adds nothing beyond the base appearing behavior.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
