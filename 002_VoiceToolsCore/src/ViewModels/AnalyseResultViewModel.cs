/*
 * Shows the results of one analysed recording: statistics from an AnalyseData are formatted for
 * binding, the stored audio can be played or stopped from one button, and the results can be
 * emailed with the audio saved as an MP4 attachment. The commands and the Appearing and
 * Disappearing overrides share a few flags. _audioInProgress drives the play/stop image,
 * _audioConversionInProgress blocks a second email while one runs, and _audioEmailExpected tells
 * Disappearing that the page is only being covered by the email composer. When that flag is clear,
 * leaving the page pops back to the root and shows an advert if one was loaded.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using VoiceTools.Core.Models;
using static VoiceTools.Core.Properties.Resources;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VoiceTools.Core.ViewModels
{
    public class AnalyseResultViewModel : ViewModelBase
    {
        /// <summary>
        /// The model passed in at construction; every statistic property below reads from it on
        /// each get.
        /// </summary>
        private AnalyseData _analyseData;
        private IAudioManager _audioManager;
        private ISettingsService _settingsService;
        private IDataService _dataService;
        private bool _audioInProgress;
        private bool _audioConversionInProgress;
        /// <summary>
        /// Created up front so Disappearing can cancel it before any email has been started; each
        /// email attempt replaces it with a fresh source.
        /// </summary>
        private CancellationTokenSource _audioConversionCancellationToken = new CancellationTokenSource();
        /// <summary>
        /// Set once the user confirms an email and cleared in Appearing; while it is true,
        /// Disappearing leaves navigation and the advert alone.
        /// </summary>
        private bool _audioEmailExpected;
        /// <summary>
        /// Null when adverts have been removed, so every use goes through ?. and needs no other
        /// check. Disappearing sets it to null after showing the advert, so the advert is shown at
        /// most once per view model.
        /// </summary>
        private IAdMobService _adMobService;

        private static readonly ImageSource AUDIO_STOP = ImageSource.FromFile("ic_stop_white_24");
        private static readonly ImageSource AUDIO_PLAY = ImageSource.FromFile("ic_play_arrow_white_24");


        public AnalyseResultViewModel(AnalyseData analyseData)
        {
            _analyseData = analyseData;
            _audioManager = Ioc.Resolve<IAudioManager>();
            _settingsService = Ioc.Resolve<ISettingsService>();
            _dataService = Ioc.Resolve<IDataService>();

            // The advert service is resolved only when adverts have not been removed, and loading
            // starts at construction so the advert can be ready by the time the page is left.
            if (!Ioc.Resolve<IPurchaseService>().RemoveAdverts)
            {
                _adMobService = Ioc.Resolve<IAdMobService>();
            }
            _adMobService?.LoadAdvertAsync("Analyse", "ca-app-pub-0000000000000000/0000000001", "ca-app-pub-0000000000000000/0000000002");
        }

        /// <summary>
        /// The play button is offered only when the analysis kept audio.
        /// </summary>
        public bool ShowPlayAudio
        {
            get { return _analyseData.AudioData != null; }
        }

        public ImageSource AudioPlayStopImage
        {
            get
            {
                if (!_audioInProgress)
                {
                    return AUDIO_PLAY;
                }
                else
                {
                    return AUDIO_STOP;
                }
            }
        }

        /// <summary>
        /// A single button toggles playback. The first tap marks playback as in progress, swaps the
        /// image to stop and awaits the whole PlayAsync. A tap during playback only calls StopPlay;
        /// the first tap's continuation then clears the flag and restores the play image once
        /// PlayAsync returns.
        /// </summary>
        public Command AudioPlayStopCommand
        {
            get
            {
                return new Command(
                    async () =>
                    {
                        await Task.Run(async () =>
                        {
                            if (_audioInProgress)
                            {
                                _audioManager.StopPlay();
                            }
                            else
                            {
                                _audioInProgress = true;
                                RaisePropertyChanged(nameof(AudioPlayStopImage));

                                await _audioManager.PlayAsync(_analyseData.AudioData);

                                _audioInProgress = false;
                                RaisePropertyChanged(nameof(AudioPlayStopImage));
                            }
                        });
                    });
            }
        }

        /// <summary>
        /// The button text switches to the in-progress wording while an email is being prepared.
        /// </summary>
        public string EmailResultsText
        {
            get
            {
                if (!_audioConversionInProgress)
                {
                    return AnalyseResult_UI_Email;
                }
                else
                {
                    return AnalyseResult_UI_Email_InProgress;
                }
            }
        }

        /// <summary>
        /// The MP4 conversion runs in the background while the confirmation dialog is shown, so the
        /// two overlap; declining cancels it. The can-execute delegate reads
        /// _audioConversionInProgress, and raising PropertyChanged for EmailResultsCommand makes
        /// the binding fetch a new Command so that state is read again.
        /// </summary>
        public Command EmailResultsCommand
        {
            get
            {
                return new Command(
                    async () =>
                    {
                        // Guards against a second run even if a tap arrives before the button has
                        // been disabled.
                        if (_audioConversionInProgress)
                        {
                            return;
                        }
                        _audioConversionInProgress = true;

                        await MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            RaisePropertyChanged(nameof(EmailResultsCommand));
                            RaisePropertyChanged(nameof(EmailResultsText));
                        });

                        // The file has a fixed name in the cache directory, so any file left by an
                        // earlier attempt is deleted first and each email carries only the current
                        // recording.
                        var filename = Path.Combine(FileSystem.CacheDirectory, "Sample.mp4");

                        if (File.Exists(filename))
                        {
                            File.Delete(filename);
                        }

                        try
                        {
                            // A fresh source is needed for each attempt, because one cancelled by
                            // an earlier decline or by Disappearing would stay cancelled.
                            _audioConversionCancellationToken = new CancellationTokenSource();

                            var conversionTask = Task.Run(async () =>
                            {
                                var token = _audioConversionCancellationToken.Token;
                                await _audioManager.SaveToMP4Async(_analyseData.AudioData, _audioManager.Frequency.Value, filename, token);
                            });

                            bool confirmation = false;
                            await MainThread.InvokeOnMainThreadAsync(async () =>
                            {
                                confirmation = await Application.Current.MainPage.DisplayAlert(
                                    AnalyseResult_Email_Confirmation_Title,
                                    AnalyseResult_Email_Confirmation_Message,
                                    AnalyseResult_Email_Confirmation_Accept,
                                    AnalyseResult_Email_Confirmation_Cancel);
                            });

                            // Declining cancels the background conversion. Returning here still
                            // runs finally, which clears the in-progress flag.
                            if (!confirmation)
                            {
                                _audioConversionCancellationToken.Cancel();
                                return;
                            }
                            // Set before waiting for the conversion, so that the page being
                            // covered by the email composer is not treated as the user leaving it.
                            _audioEmailExpected = true;
                            await conversionTask;

                            // Disappearing cancels this same source, so leaving the page while the
                            // conversion finishes stops the email from being composed.
                            if (_audioConversionCancellationToken.IsCancellationRequested)
                            {
                                return;
                            }


                            // The plain-text body has a header, the date, and then the pitch and
                            // volume statistics indented by two and four spaces, using the same
                            // formatted strings the page shows.
                            var body = AnalyseResult_Email_Part1 + Environment.NewLine + Environment.NewLine;
                            // The date uses the invariant culture and a fixed yyyy-MM-dd pattern,
                            // so it reads the same whatever the device locale.
                            body += AnalyseResult_Email_Date + "    " + DateTime.Now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + " (yyyy-MM-dd)" + Environment.NewLine;
                            body += Environment.NewLine;
                            body += AnalyseResult_Email_Statistics + Environment.NewLine;
                            body += "  " + AnalyseResult_UI_Stats_Pitch + Environment.NewLine;
                            body += "    " + AnalyseResult_UI_Stats_Pitch_Average + "    " + this.Pitch_Average + Environment.NewLine;
                            body += "    " + AnalyseResult_UI_Stats_Pitch_Median + "    " + this.Pitch_Median + Environment.NewLine;
                            body += "    " + AnalyseResult_UI_Stats_Pitch_High95 + "    " + this.Pitch_High95 + Environment.NewLine;
                            body += "    " + AnalyseResult_UI_Stats_Pitch_Low95 + "    " + this.Pitch_Low95 + Environment.NewLine;
                            body += "  " + AnalyseResult_UI_Stats_Volume + Environment.NewLine;
                            body += "    " + AnalyseResult_UI_Stats_Volume_Average + "    " + this.Volume_Average + Environment.NewLine;
                            body += "    " + AnalyseResult_UI_Stats_Volume_Median + "    " + this.Volume_Median + Environment.NewLine;
                            body += "    " + AnalyseResult_UI_Stats_Volume_High95 + "    " + this.Volume_High95 + Environment.NewLine;
                            body += "    " + AnalyseResult_UI_Stats_Volume_Low95 + "    " + this.Volume_Low95 + Environment.NewLine;
                            body += "    " + AnalyseResult_UI_Stats_Volume_Environment + "    " + this.Volume_Environment + Environment.NewLine;
                            body += Environment.NewLine + AnalyseResult_Email_Part2;

                            await MainThread.InvokeOnMainThreadAsync(async () =>
                            {
                                // The saved MP4 is attached with an audio MIME type. Composing is
                                // run on the main thread, like the other dialogs here.
                                await Email.ComposeAsync(new EmailMessage
                                {
                                    Subject = AnalyseResult_Email_Subject,
                                    Attachments = new System.Collections.Generic.List<EmailAttachment>
                                    {
                                        new EmailAttachment(filename, "audio/mp4a-latm"),
                                    },
                                    Body = body,
                                });
                            });

                            // Keeps the in-progress flag set for one more second after composing
                            // returns, before finally clears it.
                            await Task.Delay(1000);
                        }
                        catch (FeatureNotSupportedException ex)
                        {
                            // No email on this device: the user is told, as with any other failure.
                            await MainThread.InvokeOnMainThreadAsync(async () => await Application.Current.MainPage.DisplayAlert(General_Error_Title, ex.Message, General_Error_Cancel));
                        }
                        catch (TaskCanceledException)
                        {
                        }
                        catch (Exception ex)
                        {
                            // Any other failure is recorded with the analytics service and shown
                            // to the user with its message.
                            Ioc.Resolve<IAnalyticsService>().TrackError(ex);
                            await MainThread.InvokeOnMainThreadAsync(async () =>
                            {
                                await Application.Current.MainPage.DisplayAlert(General_Error_Title, ex.Message, General_Error_Cancel);
                            });
                        }
                        finally
                        {
                            // Runs on every exit path, including a decline and a cancellation, so
                            // the email button is re-enabled and its text restored.
                            _audioConversionInProgress = false;
                            await MainThread.InvokeOnMainThreadAsync(async () =>
                            {
                                RaisePropertyChanged(nameof(EmailResultsCommand));
                                RaisePropertyChanged(nameof(EmailResultsText));
                            });
                        }
                    },
                    () =>
                    {
                        return !_audioConversionInProgress;
                    });
            }
        }

        public bool ShowGenderSpecific
        {
            get { return _settingsService.Pitch_ShowGenderRange; }
        }

        /// <summary>
        /// Stops any playback and cancels any running conversion. Unless an email was just
        /// confirmed, leaving the page returns navigation to the root and shows the advert loaded
        /// at construction; PopToRootAsync is not awaited.
        /// </summary>
        public override void Disappearing()
        {
            base.Disappearing();
            _audioManager.StopPlay();
            _audioConversionCancellationToken.Cancel();

            if (!_audioEmailExpected)
            {
                Application.Current.MainPage.Navigation.PopToRootAsync();
                _adMobService?.ShowAdAsync("Analyse");
                _adMobService = null;
            }
        }

        public override void Appearing()
        {
            base.Appearing();
            _dataService.Stop();
            // Cleared on every appearance, so returning to the page re-arms the pop-to-root and
            // advert behaviour of Disappearing.
            _audioEmailExpected = false;
        }

        public Command ShowInfoCommand
        {
            get
            {
                // The help text arrives as the command parameter and is shown in an alert on the
                // main thread.
                return new Command<string>(
                    async (message) =>
                    {
                        await MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            await Application.Current.MainPage.DisplayAlert(Help_Container_Title, message, Help_Container_Close);
                        });
                    });
            }
        }

        public AnalyseData Model
        {
            get { return _analyseData; }
        }

        public string Pitch_Median
        {
            // Formatted with one decimal and Hz appended, so 220.04 becomes "220.0Hz". The #
            // digits drop leading zeros, so 0.5 would show as ".5Hz".
            get { return string.Format("{0:###.0Hz}", _analyseData.Pitch_Median); }
        }

        public string Pitch_Average
        {
            get { return string.Format("{0:###.0Hz}", _analyseData.Pitch_Average); }
        }

        public string Pitch_Low95
        {
            get { return string.Format("{0:###.0Hz}", _analyseData.Pitch_Low95); }
        }

        public string Pitch_High95
        {
            get { return string.Format("{0:###.0Hz}", _analyseData.Pitch_High95); }
        }

        public string Volume_Environment
        {
            // The environment level is the reference that the other volume figures are measured
            // against.
            get { return string.Format("{0:###.0db}", _analyseData.Volume_Environment_Average); }
        }

        public string Volume_Average
        {
            // Shows the level and, in brackets, its difference from the environment level: 60.0
            // with an environment of 40.0 gives "60.0db (20.0db)". The median, low and high
            // properties below follow the same pattern.
            get { return string.Format("{0:###.0db} ({1:###.0db})", _analyseData.Volume_Average, _analyseData.Volume_Average - _analyseData.Volume_Environment_Average); }
        }

        public string Volume_Median
        {
            get { return string.Format("{0:###.0db} ({1:###.0db})", _analyseData.Volume_Median, _analyseData.Volume_Median - _analyseData.Volume_Environment_Average); }
        }

        public string Volume_Low95
        {
            get { return string.Format("{0:###.0db} ({1:###.0db})", _analyseData.Volume_Low95, _analyseData.Volume_Low95 - _analyseData.Volume_Environment_Average); }
        }

        public string Volume_High95
        {
            get { return string.Format("{0:###.0db} ({1:###.0db})", _analyseData.Volume_High95, _analyseData.Volume_High95 - _analyseData.Volume_Environment_Average); }
        }

        public string PercentMale
        {
            // The % specifier multiplies by 100, so 0.73 shows as "73%".
            get { return string.Format("{0:##0%}", _analyseData.PercentMale); }
        }

        /// <summary>
        /// The display size grows linearly from 40 at 0 to 100 at 1, so 0.5 gives 40 + 30 = 70.
        /// With no value, a fixed 75 is used.
        /// </summary>
        public int PercentMaleSize
        {
            get
            {
                if (_analyseData.PercentMale == null)
                {
                    return 75;
                }
                return (int)(40 + (60 * _analyseData.PercentMale.Value));
            }
        }

        public string PercentFemale
        {
            get { return string.Format("{0:##0%}", _analyseData.PercentFemale); }
        }

        public int PercentFemaleSize
        {
            get
            {
                if (_analyseData.PercentFemale == null)
                {
                    return 75;
                }
                // Same mapping as PercentMaleSize: 0.25 gives 40 + 15 = 55.
                return (int)(40 + (60 * _analyseData.PercentFemale.Value));
            }
        }

    }
}
