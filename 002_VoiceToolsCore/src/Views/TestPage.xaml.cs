/*
 * Code-behind for a compiled XAML page that resolves its view model from Ioc, forwards appearing
 * and disappearing to it, records itself as the app's current page, and pushes a settings page.
 */
using System;
using VoiceTools.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestPage : ContentPage
    {
        public TestPage()
        {
            InitializeComponent();
            // The casts in OnAppearing and OnDisappearing rely on this being a TestViewModel.
            BindingContext = Ioc.Resolve<TestViewModel>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((TestViewModel)BindingContext).Appearing();
            ((App)Xamarin.Forms.Application.Current).CurrentPage = this;
        }

        public void ShowSettings(object sender, EventArgs e)
        {
            // Runs the view model's Disappearing hook before navigation starts.
            OnDisappearing();
            SettingsPage settings = Ioc.Resolve<SettingsPage>();
            // Not awaited, so the handler returns before the push completes.
            Navigation.PushAsync(settings);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ((TestViewModel)BindingContext).Disappearing();
        }
    }
}
