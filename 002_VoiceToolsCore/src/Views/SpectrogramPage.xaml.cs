/*
 * Page that resolves its view model from the Ioc container, forwards appearing and disappearing to
 * it, and switches the ad view on only while the page is visible.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

using VoiceTools.Core.ViewModels;

namespace VoiceTools.Core.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SpectrogramPage : ContentPage
	{
		public SpectrogramPage()
		{
			InitializeComponent();

			BindingContext = Ioc.Resolve<SpectrogramViewModel>();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			(BindingContext as SpectrogramViewModel).Appearing();
			((App)(Xamarin.Forms.Application.Current)).CurrentPage = this;
			AdView.Active = true;
		}
		protected override void OnParentSet()
		{
			base.OnParentSet();
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			(BindingContext as SpectrogramViewModel).Disappearing();
			AdView.Active = false;
		}

		private void ShowHelp_Clicked(object sender, System.EventArgs e)
		{
			// The help panel is shown with null sender and arguments.
			HelpContainer.ActionShow(null, null);
		}
	}
}
