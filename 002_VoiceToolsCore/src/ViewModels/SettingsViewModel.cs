/*
 * Binds the settings page to the settings service: each setting property reads straight from the
 * service, and most setters write back to it, so the service holds the values and this class keeps
 * no copies of them. Integer setters first clamp the incoming value with Constrain. When a value
 * was clamped, they post a change notification to the main thread so the control shows the stored
 * limit. Appearing stops the shared data service's capture and fetches the remove-adverts price on
 * a thread-pool thread, and Disappearing starts capture again. Reset_Command resets the service
 * and then calls ReloadAll so every bound control rereads its value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using static VoiceTools.Core.Controls.SpectrogramView;
using VoiceTools.Core.Properties;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Essentials;

namespace VoiceTools.Core.ViewModels
{
    public class SettingsViewModel : ViewModelBase
    {
        ISettingsService _settingsService;
        IAnalyticsService _analyticsService;
        IPurchaseService _purchaseService;

        /// <summary>
        /// Starts as the plain localized label, and Appearing later replaces it with the label
        /// followed by the price in parentheses. Its auto-setter raises no notification, so whoever
        /// changes it must call RaisePropertyChanged.
        /// </summary>
        public string Purchase_RemoveAdverts_Text { get; set; } = Resources.Settings_UI_Actions_RemoveAdverts;

        public SettingsViewModel(ISettingsService settingsService, IAnalyticsService analyticsService, IPurchaseService purchaseService)
        {
            _settingsService = settingsService;
            _analyticsService = analyticsService;
            _purchaseService = purchaseService;
        }

        /// <summary>
        /// Calls the base first, which sets RenderLoopEnabled and notifies, then records the screen
        /// and stops the data service. Disappearing starts the service again, so the two calls pair
        /// up across one visit to the page.
        /// </summary>
        public override async void Appearing()
        {
            base.Appearing();

            _analyticsService.SetScreen("Settings");

            var dataService = Ioc.Resolve<IDataService>();
            dataService.Stop();

            // Load the prices in the back ground with calling any method from android landing thread constantly OnResume
            // and messing all up
            System.Threading.ThreadPool.QueueUserWorkItem(async (m) =>
            {
                // Set default "Remove Adverts" text
                var default_text = Resources.Settings_UI_Actions_RemoveAdverts;
                // Runs on the thread-pool thread, so waiting for the price does not hold up
                // Appearing. If the label resource is L and the service returns P, the property
                // becomes "L (P)".
                var price = await _purchaseService.RemoveAdverts_PriceAsync(); 
                this.Purchase_RemoveAdverts_Text = $"{default_text} ({price})";
                // The text is set off the main thread, but the notification is posted to the main
                // thread because bound controls are updated from it.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => 
                {
                    this.RaisePropertyChanged(nameof(Purchase_RemoveAdverts_Text));
                });
            });
        }

        /// <summary>
        /// The base clears RenderLoopEnabled before capture is restarted.
        /// </summary>
        public override async void Disappearing()
        {
            base.Disappearing();

            // Restart audio capture
            var dataService = Ioc.Resolve<IDataService>();
            dataService.Start();
        }
        /// <summary>
        /// Raises a change for every settings-backed property, including each radio IsChecked flag,
        /// so bindings reread their values from the service after those values were replaced all at
        /// once, as Reset_Command does. The purchase properties are not included.
        /// </summary>
        public void ReloadAll()
        {
            try
            {
                RaisePropertyChanged(nameof(Audio_RecordTimeInSeconds));
                RaisePropertyChanged(nameof(Audio_HighSampleRate));
                RaisePropertyChanged(nameof(Audio_NoiseCancelation));
                RaisePropertyChanged(nameof(Audio_LowPitchMode));
                RaisePropertyChanged(nameof(Audio_UseBluetooth));

                RaisePropertyChanged(nameof(Phrases_RemindEveryX));
                RaisePropertyChanged(nameof(Phrases_RemindBreath));
                RaisePropertyChanged(nameof(Phrases_RemindWater));
                RaisePropertyChanged(nameof(Phrases_UseAdvancedPhrases));
                RaisePropertyChanged(nameof(Phrases_UseBasicPhrases));
                RaisePropertyChanged(nameof(Phrases_UseCustomPhrases));
                RaisePropertyChanged(nameof(Phrases_UseHarvardPhrases));

                RaisePropertyChanged(nameof(Pitch_RangeLow));
                RaisePropertyChanged(nameof(Pitch_RangeHigh));
                RaisePropertyChanged(nameof(Pitch_ShowGenderRange));
                RaisePropertyChanged(nameof(Pitch_ShowTarget));
                RaisePropertyChanged(nameof(Pitch_TargetLow));
                RaisePropertyChanged(nameof(Pitch_TargetHigh));

                RaisePropertyChanged(nameof(Volume_ShowTarget));
                RaisePropertyChanged(nameof(Volume_TargetLow));
                RaisePropertyChanged(nameof(Volume_TargetHigh));

                RaisePropertyChanged(nameof(Spectrogram_ColorScheme));
                RaisePropertyChanged(nameof(Spectrogram_ColorScheme_IsChecked_Inferno));
                RaisePropertyChanged(nameof(Spectrogram_ColorScheme_IsChecked_Lopora));
                RaisePropertyChanged(nameof(Spectrogram_ColorScheme_IsChecked_Magma));
                RaisePropertyChanged(nameof(Spectrogram_ColorScheme_IsChecked_Plasma));
                RaisePropertyChanged(nameof(Spectrogram_ColorScheme_IsChecked_Turbo));
                RaisePropertyChanged(nameof(Spectrogram_ColorScheme_IsChecked_Viridis));

                RaisePropertyChanged(nameof(Spectrogram_Scale));
                RaisePropertyChanged(nameof(Spectrogram_Scale_IsChecked_ERB));
                RaisePropertyChanged(nameof(Spectrogram_Scale_IsChecked_Linear));
                RaisePropertyChanged(nameof(Spectrogram_Scale_IsChecked_Logarithmic));
                RaisePropertyChanged(nameof(Spectrogram_Scale_IsChecked_Mel));

                RaisePropertyChanged(nameof(Spectrogram_ShowPitch));
                RaisePropertyChanged(nameof(Spectrogram_ShowR1));
                RaisePropertyChanged(nameof(Spectrogram_ShowR2));
            }
            catch
            {
            }
        }
        /// <summary>
        /// Clamps value in place to minValue..maxValue and returns true when it had to change it,
        /// which tells a setter to re-notify the page. For example, 3 with 5..30 becomes 5 and
        /// returns true, while 12 stays 12 and returns false. The minimum is applied first, so if
        /// minValue exceeds maxValue the maximum wins: 0 with 50..40 becomes 50, then 40.
        /// </summary>
        private bool Constrain(ref int value, int minValue, int maxValue)
        {
            var refreshNeeded = false;
            if (value < minValue)
            {
                value = minValue;
                refreshNeeded = true;
            }
            if (value > maxValue)
            {
                value = maxValue;
                refreshNeeded = true;
            }

            return refreshNeeded;
        }


        /// <summary>
        /// Set by the record-time, sample-rate, noise and Bluetooth setters when they store a
        /// change, and by Reset_Command. Audio_LowPitchMode leaves it alone.
        /// </summary>
        bool _restartAudio = false;

        #region Purchases
        public bool Purchase_RemoveAds_Visible => _purchaseService.RemoveAdverts == false;

        /// <summary>
        /// Each read of these command properties builds a new Command. The purchase call runs
        /// asynchronously and its result is not inspected here.
        /// </summary>
        public Xamarin.Forms.Command Purchase_RemoveAdverts_Command =>
            new Xamarin.Forms.Command(async () =>
            {
                await _purchaseService.RemoveAdverts_PurchaseAsync();
            });

        public Xamarin.Forms.Command Purchase_Restore_Command =>
            new Xamarin.Forms.Command(async () =>
            {
                await _purchaseService.RestoreAsync();
            });

        bool _advertChoicesOpening;
        public Xamarin.Forms.Command AdvertChoices_Command =>
            new Xamarin.Forms.Command(async () =>
            {
                // Re-entry guard: a second tap while the prompt is still awaited returns at once
                // instead of opening another prompt.
                if (_advertChoicesOpening) return;

                try
                {
                    _advertChoicesOpening = true;
                     await _purchaseService.PromptForPurchaseAsync();
                }
                catch { }
                finally
                {
                    // Cleared in finally so the command works again whether the prompt completes
                    // or throws; exceptions from the prompt are dropped.
                    _advertChoicesOpening = false;
                }
            });        

        public Xamarin.Forms.Command RateApp_Command =>
            new Xamarin.Forms.Command(() =>
            {
                Ioc.Resolve<IReviewService>().OpenReviewPage();
            });

        public Xamarin.Forms.Command EmailUs_Command =>
            new Xamarin.Forms.Command(async () =>
            {
                try
                {
                    // Builds a plain-text body of diagnostic lines, each ended by a newline then a
                    // carriage return. The last line gets that pair twice, which leaves a blank
                    // line after the diagnostics.
                    var body = "";
                    body += "App Version: " + AppInfo.VersionString + "\n\r";
                    body += string.Format("Device Platform: {0}\n\r", DeviceInfo.Platform);
                    body += "Device OS: " + DeviceInfo.VersionString + "\n\r";
                    body += "Device Model: " + DeviceInfo.Model + "\n\r";
                    // Preferences.Get returns the supplied default when the key is missing, so an
                    // absent diagnostics entry shows as an empty value.
                    body += "Diagnostics-Restore: " + Preferences.Get("Diagnostics_Restore", "") + "\n\r";
                    body += "Diagnostics-Purchase: " + Preferences.Get("Diagnostics_Purchase", "") + "\n\r\n\r";

                    var message = new EmailMessage
                    {
                        Subject = "Voice Tools",
                        Body = body,
                        To = new List<string>() { "support@voiceapp.example" },
                    };
                    await Email.ComposeAsync(message);
                }
                catch (FeatureNotSupportedException)
                {
                    // Email is not supported on this device
                }
                catch (Exception ex)
                {
                    // Any other failure from building or composing the message goes to analytics
                    // and is not rethrown, so the command never raises it to its caller.
                    _analyticsService.TrackError(ex);
                }
            });
        #endregion

        #region Audio
        public int Audio_RecordTimeInSeconds
        {
            get => _settingsService.Audio_RecordTimeInSeconds;
            set
            {
                // The value is clamped to 5–30 before the equality check. A 40 is stored as 30,
                // or left when 30 is already stored, and the page is told to show 30.
                if (Constrain(ref value, 5, 30)) Xamarin.Forms.Device.BeginInvokeOnMainThread(() => RaisePropertyChanged(nameof(Audio_RecordTimeInSeconds)));
                if (Audio_RecordTimeInSeconds == value) return;
                _settingsService.Audio_RecordTimeInSeconds = value;
                _restartAudio = true;
            }
        }
        public bool Audio_HighSampleRate
        {
            get => _settingsService.Audio_HighSampleRate;
            set
            {
                // As in every guarded setter here, writing the current value returns early, so a
                // binding that echoes the value back does not mark the audio for restart.
                if (Audio_HighSampleRate == value) return;
                _settingsService.Audio_HighSampleRate = value;
                _restartAudio = true;
            }
        }
        public bool Audio_NoiseCancelation
        {
            get => _settingsService.Audio_NoiseCancelation;
            set
            {
                if (Audio_NoiseCancelation == value) return;
                _settingsService.Audio_NoiseCancelation = value;
                _restartAudio = true;
            }
        }
        public bool Audio_UseBluetooth
        {
            get => _settingsService.Audio_UseBluetooth;
            set
            {
                if (Audio_UseBluetooth == value) return;
                _settingsService.Audio_UseBluetooth = value;
                _restartAudio = true;
            }
        }
        public bool Audio_LowPitchMode
        {
            get => _settingsService.Audio_LowPitchMode;
            set
            {
                if (Audio_LowPitchMode == value) return;
                // Stored only; unlike the other audio switches, it does not set _restartAudio.
                _settingsService.Audio_LowPitchMode = value;
            }
        }
        #endregion

        #region Phrases
        public int Phrases_RemindEveryX
        {
            get => _settingsService.Phrases_RemindEveryX;
            set
            {
                // Kept within 5..60: 70 is stored as 60 and the page is told to show 60, while 30
                // passes untouched.
                if (Constrain(ref value, 5, 60)) Xamarin.Forms.Device.BeginInvokeOnMainThread(() => RaisePropertyChanged(nameof(Phrases_RemindEveryX)));
                if (Phrases_RemindEveryX == value) return;
                _settingsService.Phrases_RemindEveryX = value;
            }
        }
        public bool Phrases_RemindBreath
        {
            get => _settingsService.Phrases_RemindBreath;
            set
            {
                if (Phrases_RemindBreath == value) return;
                _settingsService.Phrases_RemindBreath = value;
                // Only a real change reaches this line. Each phrase switch then calls Reset on the
                // phrase service, which is fetched through Ioc on every change.
                Ioc.Resolve<IPhraseService>().Reset();
            }
        }
        public bool Phrases_RemindWater
        {
            get => _settingsService.Phrases_RemindWater;
            set
            {
                if (Phrases_RemindWater == value) return;
                _settingsService.Phrases_RemindWater = value;
                Ioc.Resolve<IPhraseService>().Reset();
            }
        } 
        public bool Phrases_UseBasicPhrases
        {
            get => _settingsService.Phrases_UseBasicPhrases;
            set
            {
                if (Phrases_UseBasicPhrases == value) return;
                _settingsService.Phrases_UseBasicPhrases = value;
                Ioc.Resolve<IPhraseService>().Reset();
            }
        }
        public bool Phrases_UseAdvancedPhrases
        {
            get => _settingsService.Phrases_UseAdvancedPhrases;
            set
            {
                if (Phrases_UseAdvancedPhrases == value) return;
                _settingsService.Phrases_UseAdvancedPhrases = value;
                Ioc.Resolve<IPhraseService>().Reset();
            }
        }
        public bool Phrases_UseHarvardPhrases
        {
            get => _settingsService.Phrases_UseHarvardPhrases;
            set
            {
                if (Phrases_UseHarvardPhrases == value) return;
                _settingsService.Phrases_UseHarvardPhrases = value;
                Ioc.Resolve<IPhraseService>().Reset();
            }
        }
        public bool Phrases_UseCustomPhrases
        {
            get => _settingsService.Phrases_UseCustomPhrases;
            set
            {
                if (Phrases_UseCustomPhrases == value) return;
                _settingsService.Phrases_UseCustomPhrases = value;
                Ioc.Resolve<IPhraseService>().Reset();
            }
        }
        #endregion

        #region Pitch
        public int Pitch_RangeLow
        {
            get => _settingsService.Pitch_RangeLow;
            set
            {
                // The upper bound depends on the current high value, keeping a gap of at least 20.
                // With high at 300, setting low to 290 stores 280 and re-notifies.
                if (Constrain(ref value, 0, Pitch_RangeHigh - 20)) Xamarin.Forms.Device.BeginInvokeOnMainThread(() => RaisePropertyChanged(nameof(Pitch_RangeLow)));
                if (Pitch_RangeLow == value) return;
                _settingsService.Pitch_RangeLow = value;
            }
        }
        public int Pitch_RangeHigh
        {
            get => _settingsService.Pitch_RangeHigh;
            set
            {
                // The lower bound is the stored low plus 20 and the upper bound is 1000, so with
                // low at 100, setting high to 110 stores 120. Each end of the pair clamps against
                // the other's stored value, so the gap of 20 holds whichever end is edited.
                if (Constrain(ref value, Pitch_RangeLow + 20, 1000)) Xamarin.Forms.Device.BeginInvokeOnMainThread(() => RaisePropertyChanged(nameof(Pitch_RangeHigh)));
                if (Pitch_RangeHigh == value) return;
                _settingsService.Pitch_RangeHigh = value;
            }
        }
        public bool Pitch_ShowGenderRange
        {
            get => _settingsService.Pitch_ShowGenderRange;
            set
            {
                if (Pitch_ShowGenderRange == value) return;
                _settingsService.Pitch_ShowGenderRange = value;
            }
        }
        public bool Pitch_ShowTarget
        {
            get => _settingsService.Pitch_ShowTarget;
            set
            {
                if (Pitch_ShowTarget == value) return;
                _settingsService.Pitch_ShowTarget = value;
            }
        }
        public int Pitch_TargetLow
        {
            get => _settingsService.Pitch_TargetLow;
            set
            {
                // Same pairing as the pitch range, applied to the target band: with target high at
                // 250, setting target low to 240 stores 230.
                if (Constrain(ref value, 0, Pitch_TargetHigh - 20)) Xamarin.Forms.Device.BeginInvokeOnMainThread(() => RaisePropertyChanged(nameof(Pitch_TargetLow)));
                if (Pitch_TargetLow == value) return;
                _settingsService.Pitch_TargetLow = value;
            }
        }
        public int Pitch_TargetHigh
        {
            get => _settingsService.Pitch_TargetHigh;
            set
            {
                // With target low at 150, setting target high to 160 stores 170, and anything
                // above 1000 stores 1000.
                if (Constrain(ref value, Pitch_TargetLow + 20, 1000)) Xamarin.Forms.Device.BeginInvokeOnMainThread(() => RaisePropertyChanged(nameof(Pitch_TargetHigh)));
                if (Pitch_TargetHigh == value) return;
                _settingsService.Pitch_TargetHigh = value;
            }
        } 
        #endregion

        #region Volume
        public bool Volume_ShowTarget
        {
            get => _settingsService.Volume_ShowTarget;
            set
            {
                if (Volume_ShowTarget == value) return;
                _settingsService.Volume_ShowTarget = value;
            }
        }
        public int Volume_TargetLow
        {
            get => _settingsService.Volume_TargetLow;
            set
            {
                // The volume band keeps a gap of 10: with high at 80, setting low to 75 stores 70,
                // and a negative value stores 0.
                if (Constrain(ref value, 0, Volume_TargetHigh - 10)) Xamarin.Forms.Device.BeginInvokeOnMainThread(() => RaisePropertyChanged(nameof(Volume_TargetLow)));
                if (Volume_TargetLow == value) return;
                _settingsService.Volume_TargetLow = value;
            }
        }
        public int Volume_TargetHigh
        {
            get => _settingsService.Volume_TargetHigh;
            set
            {
                // The upper limit is 120. With low at 40, setting high to 45 stores 50.
                if (Constrain(ref value, Volume_TargetLow + 10, 120)) Xamarin.Forms.Device.BeginInvokeOnMainThread(() => RaisePropertyChanged(nameof(Volume_TargetHigh)));
                if (Volume_TargetHigh == value) return;
                _settingsService.Volume_TargetHigh = value;
            }
        }
        #endregion

        #region Reset
        public Xamarin.Forms.Command Reset_Command
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    // Order matters: the service is reset first, so the notifications from
                    // ReloadAll make the bindings read the reset values. The audio restart flag is
                    // then set unconditionally.
                    _settingsService.Reset();
                    ReloadAll();
                    _restartAudio = true;
                });
            }
        }
        #endregion

        #region Spectrogram Color
        public string Spectrogram_ColorScheme
        {
            // The enum is exposed by its member name so the page can bind to a string.
            get => Enum.GetName(typeof(SpectrogramColorSchemeEnum), _settingsService.Spectrogram_ColorScheme);
            // Enum.Parse here is case-sensitive and throws on null or on a name that is not a
            // member. The write is unconditional and raises no notification.
            set => _settingsService.Spectrogram_ColorScheme = (SpectrogramColorSchemeEnum)Enum.Parse(typeof(SpectrogramColorSchemeEnum), value);
        }
        /// <summary>
        /// Each IsChecked flag is derived from the stored scheme, and its setter discards the
        /// value, so a radio button writing back cannot change the state through it.
        /// </summary>
        public bool Spectrogram_ColorScheme_IsChecked_Plasma
        {
            get => _settingsService.Spectrogram_ColorScheme == SpectrogramColorSchemeEnum.Plasma;
            set
            {

            }
        }
        public bool Spectrogram_ColorScheme_IsChecked_Viridis
        {
            get => _settingsService.Spectrogram_ColorScheme == SpectrogramColorSchemeEnum.Viridis;
            set
            {

            }
        }
        public bool Spectrogram_ColorScheme_IsChecked_Turbo
        {
            get => _settingsService.Spectrogram_ColorScheme == SpectrogramColorSchemeEnum.Turbo;
            set
            {

            }
        }
        public bool Spectrogram_ColorScheme_IsChecked_Magma
        {
            get => _settingsService.Spectrogram_ColorScheme == SpectrogramColorSchemeEnum.Magma;
            set
            {

            }
        }
        public bool Spectrogram_ColorScheme_IsChecked_Lopora
        {
            get => _settingsService.Spectrogram_ColorScheme == SpectrogramColorSchemeEnum.Lopora;
            set
            {

            }
        }
        public bool Spectrogram_ColorScheme_IsChecked_Inferno
        {
            get => _settingsService.Spectrogram_ColorScheme == SpectrogramColorSchemeEnum.Inferno;
            set
            {

            }
        }
        #endregion

        #region Spectrogram Scale
        public string Spectrogram_Scale
        {
            get => Enum.GetName(typeof(SpectrogramScaleEnum), _settingsService.Spectrogram_Scale);
            // Same string round-trip as the colour scheme: an unknown name throws from Enum.Parse.
            set => _settingsService.Spectrogram_Scale = (SpectrogramScaleEnum)Enum.Parse(typeof(SpectrogramScaleEnum), value);
        }
        /// <summary>
        /// Derived from the stored scale; the empty setter ignores writes.
        /// </summary>
        public bool Spectrogram_Scale_IsChecked_Linear
        {
            get => _settingsService.Spectrogram_Scale == SpectrogramScaleEnum.Linear;
            set
            {

            }
        }
        public bool Spectrogram_Scale_IsChecked_Logarithmic
        {
            get => _settingsService.Spectrogram_Scale == SpectrogramScaleEnum.Logarithmic;
            set
            {

            }
        }
        public bool Spectrogram_Scale_IsChecked_Mel
        {
            get => _settingsService.Spectrogram_Scale == SpectrogramScaleEnum.Mel;
            set
            {

            }
        }
        public bool Spectrogram_Scale_IsChecked_ERB
        {
            get => _settingsService.Spectrogram_Scale == SpectrogramScaleEnum.ERB;
            set
            {

            }
        }
        #endregion

        #region Spectrogram Additional items
        public bool Spectrogram_ShowPitch
        {
            get => _settingsService.Spectrogram_ShowPitch;
            set
            {
                // These three overlay switches are read by SpectrogramViewModel.Appearing to
                // decide which analyses the data service runs.
                if (Spectrogram_ShowPitch == value) return;
                _settingsService.Spectrogram_ShowPitch = value;
            }
        }
        public bool Spectrogram_ShowR1
        {
            get => _settingsService.Spectrogram_ShowR1;
            set
            {
                if (Spectrogram_ShowR1 == value) return;
                _settingsService.Spectrogram_ShowR1 = value;
            }
        }
        public bool Spectrogram_ShowR2
        {
            get => _settingsService.Spectrogram_ShowR2;
            set
            {
                if (Spectrogram_ShowR2 == value) return;
                _settingsService.Spectrogram_ShowR2 = value;
            }
        }
        #endregion
    }
}
