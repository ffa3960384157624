/*
 * Builds the service container, shows an init page first, and ties lifecycle events to services:
 * sleep notifies the current view model and shuts down analysis, data and audio; resume notifies
 * it again and restarts data unless the init page still shows.
 */
using System;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VoiceTools.Core.Services.Interfaces;
using VoiceTools.Core.ViewModels;
using VoiceTools.Core.Views;

namespace VoiceTools.Core
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App
    {
        public App()
        {
            InitializeComponent();

            // Sets up the container that the sleep and resume handlers later resolve services
            // from.
            Ioc.Initialise();

            MainPage = new InitPage();
        }

        /// <summary>
        /// Not set in this class; sleep and resume skip it when null or when its binding context
        /// isn't a CommonViewModel.
        /// </summary>
        public Page CurrentPage { get; set; }

        protected override void OnStart ()
        {
            Current.MainPage.SetValue(NavigationPage.BarBackgroundColorProperty, Color.Black);
        }

        protected override void OnSleep ()
        {
            (CurrentPage?.BindingContext as CommonViewModel)?.Disappearing();
            Ioc.Resolve<IAnalyseService>().CleanUp();
            Ioc.Resolve<IDataService>().Stop ();
            Ioc.Resolve<IAudioManager>().Close ();
        }

        protected override void OnResume ()
        {
            (CurrentPage?.BindingContext as CommonViewModel)?.Appearing();

            // Start runs on a thread-pool thread, so resume returns without waiting for the data
            // service.
            if(!(MainPage is InitPage))
                ThreadPool.QueueUserWorkItem(async (o) => await Ioc.Resolve<IDataService>().Start());
        }
	}
}
