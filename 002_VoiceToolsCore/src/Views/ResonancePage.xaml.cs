/*
 * Shows a Xamarin.Forms page bound to a ResonanceViewModel from Ioc and forwards its appearing and
 * disappearing events to that view model. The settings handler calls OnDisappearing itself before
 * pushing the settings page.
 */
using VoiceTools.Core.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResonancePage : ContentPage
    {
        public ResonancePage()
        {
            InitializeComponent();

            // Both lifecycle overrides cast BindingContext to ViewModelBase, so the resolved view
            // model must derive from it.
            this.BindingContext = Ioc.Resolve<ResonanceViewModel>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((ViewModelBase)BindingContext).Appearing();
        }

        public void ShowSettings(object sender, EventArgs e)
        {
            // Trigger the OnDisappearing event manually
            this.OnDisappearing();

            // Load the settings page
            var page = Ioc.Resolve<SettingsPage>();
            // PushAsync is not awaited, so the handler returns before navigation finishes.
            Navigation.PushAsync(page);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ((ViewModelBase)BindingContext).Disappearing();
        }
    }
}
