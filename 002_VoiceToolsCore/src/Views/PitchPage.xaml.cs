/*
 * Runs a pitch page that takes its view model from the Ioc container, tells it when the page shows
 * or hides, registers itself as the app's current page, and keeps the ad view active only while
 * visible.
 */
using System;
using VoiceTools.Core.Controls;
using VoiceTools.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PitchPage : ContentPage
    {
        public PitchPage()
        {
            InitializeComponent();

            // OnAppearing and OnDisappearing cast BindingContext to PitchViewModel, so replacing
            // it with another type makes them throw.
            BindingContext = Ioc.Resolve<PitchViewModel>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((PitchViewModel)this.BindingContext).Appearing();
            ((App)Application.Current).CurrentPage = this;
            AdView.Active = true;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ((PitchViewModel)this.BindingContext).Disappearing();
            AdView.Active = false;
        }
        private void ShowHelp_Clicked(object sender, EventArgs e)
        {
            // Null sender and event arguments are passed because no click details are forwarded.
            HelpContainer.ActionShow(null, null);
        }

   }
}
