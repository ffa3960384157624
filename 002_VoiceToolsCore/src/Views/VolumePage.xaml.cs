/*
 * Volume screen that takes its view model from Ioc, passes its appear and disappear events on to
 * that view model, records itself as App.CurrentPage and switches the ad view on and off.
 */
using System;
using VoiceTools.Core.Controls;
using VoiceTools.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VolumePage : ContentPage
	{
		public VolumePage()
		{
			InitializeComponent();

            // The casts in OnAppearing and OnDisappearing assume that Ioc returns a
            // VolumeViewModel here.
            BindingContext = Ioc.Resolve<VolumeViewModel>();
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((VolumeViewModel)BindingContext).Appearing();
            ((App)Application.Current).CurrentPage = this;
            AdView.Active = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ((VolumeViewModel)BindingContext).Disappearing();
            // Mirrors OnAppearing, so the ad view is active only while this page is shown.
            AdView.Active = false;
        }

        void ShowHelp_Clicked(System.Object sender, System.EventArgs e)
        {
            HelpContainer.ActionShow(null, null);
        }
    }
}
