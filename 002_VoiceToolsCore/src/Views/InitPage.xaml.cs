/*
 * Sets up a page whose view model comes from the container and is told when the page appears or
 * disappears, with the page recording itself as the app's current page on appearing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VoiceTools.Core.ViewModels;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InitPage : ContentPage
    {
        public InitPage()
        {
            InitializeComponent();
            // The later casts need this resolved view model to derive from ViewModelBase.
            BindingContext = Ioc.Resolve<InitViewModel>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((ViewModelBase)BindingContext).Appearing();
            ((App)Application.Current).CurrentPage = this;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ((ViewModelBase)BindingContext).Disappearing();
        }
    }
}
