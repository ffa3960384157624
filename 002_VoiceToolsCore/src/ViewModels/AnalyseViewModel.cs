/*
 * Drives the recording page. One button starts a recording that the analyse service records and
 * then analyses, or stops a recording in progress; while analysis runs it is replaced by a
 * disabled analysing button. The service raises StateChanged, and the properties that depend on
 * its state are then refreshed on the main thread. A successful analysis opens a result page with
 * its own AnalyseResultViewModel, and leaving this page cancels the service.
 */
using System;
using System.Resources;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;
using VoiceTools.Core.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VoiceTools.Core.ViewModels
{
    public class AnalyseViewModel : CommonViewModel
    {
        private static readonly ImageSource RECORDIMAGE_RECORD = ImageSource.FromFile("ic_mic_black_24");
        private static readonly ImageSource RECORDIMAGE_STOP = ImageSource.FromFile("ic_stop_black_24");

        private ISettingsService _settingsService;
        private IAnalyseService _analyseService;

        const int RECORD_MAX_TIME = 120;

        public AnalyseViewModel(IDataService dataService, IAnalyticsService analyticsService, IAnalyseService analyseService, IReviewService reviewService, ISettingsService settingsService)
            : base(dataService, analyticsService, reviewService, "Analyse")
        {
            _analyseService = analyseService;
            _settingsService = settingsService;

            // The refresh is marshalled to the main thread. RecordStartStopCommand is included so
            // the binding reads its can-execute state again.
            _analyseService.StateChanged += async (s, e) =>
            {
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    RaisePropertyChanged(nameof(RecordStartStopImage));
                    RaisePropertyChanged(nameof(RecordStartStopCommand));
                    RaisePropertyChanged(nameof(ShowRecordStartStopButton));
                    RaisePropertyChanged(nameof(ShowAnalysingButton));
                });
            };
        }

        public ImageSource RecordStartStopImage
        {
            get
            {
                // Any state other than None, whether recording or analysing, shows the stop image.
                if (_analyseService.State != AnalyseService.StateEnum.None)
                {
                    return RECORDIMAGE_STOP;
                }
                else
                {
                    return RECORDIMAGE_RECORD;
                }
            }
        }

        public string TextToRead
        {
            get
            {
                return _settingsService.Analyse_TextToRead;
            }
        }

        public bool ShowRecordStartStopButton
        {
            get
            {
                // The two buttons are exclusive, so exactly one of them is visible in any state.
                return !ShowAnalysingButton;
            }
        }

        public bool ShowAnalysingButton
        {
            get
            {
                return _analyseService.State == AnalyseService.StateEnum.Analysing;
            }
        }

        public Command RecordStartStopCommand
        {
            get
            {
                // Only the None and Recording states act. In None, the await spans the whole
                // record-and-analyse run. A tap during recording only calls StopRecording, and the
                // first tap's await then carries on with the result.
                return new Command(
                    async () =>
                    {
                        var state = _analyseService.State;
                        switch (state)
                        {
                            case AnalyseService.StateEnum.None:
                                var data = await _analyseService.RecordAndAnalyse();
                                // No data ends quietly. Data with no average pitch means no voice
                                // was found, so the user is told instead of being shown an empty
                                // result.
                                if (data == null)
                                {
                                    return;
                                }
                                if (data.Pitch_Average == null)
                                {
                                    await Application.Current.MainPage.DisplayAlert("Could Not Analyse", "We could not detect your voice in the recording.", "Ok");
                                    return;
                                }
                                var viewModel = new AnalyseResultViewModel(data);
                                await Application.Current.MainPage.Navigation.PushAsync(new AnalyseResultPage(viewModel));
                                break;
                            case AnalyseService.StateEnum.Recording:
                                _analyseService.StopRecording();
                                break;
                        }
                    },
                    () =>
                    {
                        // Disabled while analysing, so taps cannot reach the switch in that state.
                        return _analyseService.State != AnalyseService.StateEnum.Analysing;
                    });
            }
        }

        public Command ShowInfoCommand
        {
            get
            {
                return new Command<string>(
                    async (message) =>
                    {
                        await Application.Current.MainPage.DisplayAlert("Info", message, "Ok");
                    });
            }
        }

        public Command AnalysingCommand
        {
            get
            {
                return new Command(
                    async () =>
                    {
                    },
                    () =>
                    {
                        return false;
                    });
            }
        }

        public override void Appearing()
        {
            base.Appearing();
            _dataService.Stop();

            // Read again on each appearance, so a text changed in settings is shown.
            RaisePropertyChanged(nameof(TextToRead));
        }

        public override void Disappearing()
        {
            base.Disappearing();
            // Leaving the page cancels any recording or analysis under way.
            _analyseService.Cancel();
        }
    }
}
