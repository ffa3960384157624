/*
 * Page code-behind that takes its view model from Ioc, forwards appearing and disappearing to it,
 * and marks itself as the app's current page when shown.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VoiceTools.Core.ViewModels;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnalysePage : ContentPage
    {
        public AnalysePage()
        {
            InitializeComponent();

            BindingContext = Ioc.Resolve<AnalyseViewModel>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Cast throws InvalidCastException if BindingContext was replaced by anything other
            // than an AnalyseViewModel.
            var viewModel = (AnalyseViewModel)BindingContext;
            viewModel.Appearing();

            var app = (App)Application.Current;

            app.CurrentPage = this;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            var viewModel = (AnalyseViewModel)BindingContext;
            viewModel.Disappearing();
        }
    }
}
