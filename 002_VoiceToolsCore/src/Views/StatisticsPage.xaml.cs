/*
 * Xamarin.Forms page for statistics: it takes its StatisticsViewModel from the Ioc container,
 * passes appear and disappear events on to it, records itself as the app's current page, and opens
 * the help container on request.
 */
using System;
using VoiceTools.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VoiceTools.Core.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatisticsPage : ContentPage
    {
        #region - Konstruktor, Damit Codebehind geht

        public StatisticsPage()
        {
            InitializeComponent();
            // The casts in OnAppearing and OnDisappearing need BindingContext to stay a
            // StatisticsViewModel; replacing it with another type throws InvalidCastException.
            BindingContext = Ioc.Resolve<StatisticsViewModel>();
        }

        #endregion

        #region - Ein und Ausblenden

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((StatisticsViewModel)BindingContext).Appearing();

            // Remember current
            ((App)Application.Current).CurrentPage = this;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            ((StatisticsViewModel)BindingContext).Disappearing();
        }

        #endregion

        #region - Hilfe

        private void ShowHelp_Clicked(object sender, EventArgs e)
        {
            HelpContainer.ActionShow(null, null);
        }

        #endregion
    }
}
