/*
 * Hosts the harmonics screen, resolving its view model from the container and forwarding the
 * page's appearing and disappearing events to it; the settings handler notifies the view model
 * before pushing the settings page.
 */
using VoiceTools.Core.Controls;
using VoiceTools.Core.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HarmonicsPage : ContentPage
    {
        public HarmonicsPage()
        {
            InitializeComponent();
            // The lifecycle overrides cast this to ViewModelBase, so the resolved view model must
            // derive from it.
            BindingContext = Ioc.Resolve<HarmonicsViewModel>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((ViewModelBase)BindingContext).Appearing();

        }

        public void ShowSettings(object sender, EventArgs e)
        {
            // Calls Disappearing on the view model before the settings page is pushed.
            OnDisappearing();
            var page = Ioc.Resolve<SettingsPage>();
            Navigation.PushAsync(page);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ((ViewModelBase)BindingContext).Disappearing();
        }
    }
}
