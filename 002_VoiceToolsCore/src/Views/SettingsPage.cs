/*
 * Settings screen bound to a SettingsViewModel resolved from the Ioc container. Each time it
 * appears it calls the view model's Appearing and makes itself the App's CurrentPage. When
 * Purchase_RemoveAds_Visible is false, it also drops the three purchase rows from TopSection.
 * Disappearing is forwarded the same way, and two handlers push the custom phrases and custom
 * analyse-text pages.
 */
using System;
using VoiceTools.Core.ViewModels;
using Xamarin.Forms;

namespace VoiceTools.Core.Views
{
    public partial class SettingsPage : ContentPage
    {
        private TableSection TopSection;
        private ViewCell RemoveAdverts_Button;
        private ViewCell Restore_Button;
        private ViewCell AdvertChoices_Button;

        public SettingsPage()
        {
            InitializeComponent();

            BindingContext = Ioc.Resolve<SettingsViewModel>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((SettingsViewModel)BindingContext).Appearing();
            ((App)Application.Current).CurrentPage = this;

            // Once adverts are removed there is nothing left to buy or restore.
            if (!((SettingsViewModel)BindingContext).Purchase_RemoveAds_Visible)
            {
                // This runs on every appearance and this class never adds the rows back, so they
                // stay gone on this page instance even if the flag later turns true.
                TopSection.Remove(RemoveAdverts_Button);
                TopSection.Remove(Restore_Button);
                TopSection.Remove(AdvertChoices_Button);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ((SettingsViewModel)BindingContext).Disappearing();
        }

        private async void OpenCustomPhrasesPage(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SettingsPage_CustomPhrases());
        }

        private async void OpenCustomAnalyseTextPage(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SettingsPage_CustomAnalyseText());
        }
    }
}
