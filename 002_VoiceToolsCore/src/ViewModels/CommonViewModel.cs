/*
 * Shared base for the practice pages. It keeps a random practice phrase and a replay button whose
 * image, countdown text and visibility follow the data service's status. Status changes become
 * property notifications on the main thread. Derived pages pass a page name, which prefixes their
 * analytics events and names the analytics screen.
 */
using System;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Forms;

namespace VoiceTools.Core.ViewModels
{
    public class CommonViewModel : ViewModelBase
    {
        private static readonly ImageSource REPLAYBUTTONIMAGE_READY = ImageSource.FromFile("ic_replay_black_36");
        private static readonly ImageSource REPLAYBUTTONIMAGE_INPROGRESS = ImageSource.FromFile("ic_stop_black_36");

        /// <summary>
        /// Picked once at construction, then replaced by the random-text command or by a replay
        /// that was started from the ready state.
        /// </summary>
        public string RandomText { get; set; } = Ioc.Resolve<IPhraseService>().GetText();

        private string _pageName;
        protected IDataService _dataService;
        protected IAnalyticsService _analyticsService;
        protected IReviewService _reviewService;

        public CommonViewModel(IDataService dataService, IAnalyticsService analyticsService, IReviewService reviewService, string pageName)
        {
            _dataService = dataService;
            _analyticsService = analyticsService;
            _pageName = pageName;
            _reviewService = reviewService;

            // Every status change refreshes the three replay-button properties together on the
            // main thread.
            _dataService.StatusChanged += (object sender, EventArgs e) =>
            {
                Device.BeginInvokeOnMainThread(
                    async () =>
                    {
                        RaisePropertyChanged(nameof(ReplayButton_Image));
                        RaisePropertyChanged(nameof(ReplayButton_Text));
                        RaisePropertyChanged(nameof(ReplayButton_TextVisible));
                    });
            };
        }

        public ImageSource ReplayButton_Image
        {
            get
            {
                if (_dataService.Status != DataService.DataAnalyseStatusEnum.Replaying)
                {
                    return REPLAYBUTTONIMAGE_READY;
                }
                else
                {
                    return REPLAYBUTTONIMAGE_INPROGRESS;
                }
            }
        }


        public Command ReplayButton_Command
        {
            get
            {
                return new Command(
                    async () =>
                    {
                        // Captured before awaiting Replay. A tap that starts a replay counts as a
                        // successful use and brings a new phrase once Replay returns, while a tap
                        // made during a replay does neither.
                        var createNewText = _dataService.Status != DataService.DataAnalyseStatusEnum.Replaying;
                        await _dataService.Replay();
                        if (createNewText)
                        {
                            _analyticsService.TrackEvent(_pageName + "_Replay");
                            _reviewService.RecordSuccessfulEvent();
                            RandomText = Ioc.Resolve<IPhraseService>().GetText();
                            RaisePropertyChanged(nameof(RandomText));
                        }
                    });
            }
        }

        public string ReplayButton_Text
        {
            get
            {
                // Shows the recorded time as text. It is hidden while replaying, when the button
                // shows the stop image instead.
                return _dataService.RecordTimeInSeconds.ToString();
            }
        }

        public bool ReplayButton_TextVisible
        {
            get
            {
                return _dataService.Status != DataService.DataAnalyseStatusEnum.Replaying;
            }
        }

        public Command RandomText_Command
        {
            get
            {
                return new Command(
                    () =>
                    {
                        RandomText = Ioc.Resolve<IPhraseService>().GetText();
                        RaisePropertyChanged(nameof(RandomText));
                        // The event name joins the page name and a suffix, so on the "Analyse"
                        // page it is "Analyse_RandomText".
                        _analyticsService.TrackEvent(_pageName + "_RandomText");
                    });
            }
        }

        /// <summary>
        /// Appearing and Disappearing both stop any tone, so a tone is not left playing across a
        /// page change.
        /// </summary>
        public override async void Appearing()
        {
            base.Appearing();
            _analyticsService.SetScreen(_pageName);
            _dataService.ToneStop();
        }

        public override async void Disappearing()
        {
            base.Disappearing();
            _dataService.ToneStop();
        }


    }
}
