/*
 * Shows a tone page: pressing a button plays a tone at the frequency in its CommandParameter, and
 * releasing it or the grid losing focus stops the tone. Appearing and disappearing are passed to
 * the view model, which also switches the ad view on and off.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class TonePage : ContentPage
    {
        public TonePage()
        {
            InitializeComponent();

            // Every handler casts BindingContext back to ToneViewModel, so it must stay that type.
            BindingContext = Ioc.Resolve<ViewModels.ToneViewModel>();
        }


        private void ToneButton_Pressed(object sender, EventArgs e)
        {
            // CommandParameter must be a numeric string. Invariant culture means "440.5" parses
            // the same on any device locale, and any other text throws FormatException.
            var frequency = float.Parse((string)((Button)sender).CommandParameter, System.Globalization.CultureInfo.InvariantCulture);
            ((ViewModels.ToneViewModel)BindingContext).TonePlay(frequency);
        }

        private void ToneButton_Released(object sender, EventArgs e)
        {
            ((ViewModels.ToneViewModel)BindingContext).ToneStop();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var vm = (ViewModels.ToneViewModel)BindingContext;
            vm.Appearing();
            ((App)Application.Current).CurrentPage = this;
            AdView.Active = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ((ViewModels.ToneViewModel)BindingContext).Disappearing();
            AdView.Active = false;
        }

        private void ShowHelp_Clicked(object sender, EventArgs e)
        {
            HelpContainer.ActionShow(null, null);
        }

        private void Grid_Unfocused(object sender, FocusEventArgs e)
        {
            ((ViewModels.ToneViewModel)BindingContext).ToneStop();
        }
    }
}
