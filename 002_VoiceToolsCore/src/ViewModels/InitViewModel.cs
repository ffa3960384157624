/*
 * Drives the start page through one startup sequence: open the microphone with the audio settings,
 * start the data service, swap in the platform's main page, then run the purchase and review
 * prompts. Any failure in that sequence shows its message with a button that runs the sequence
 * again. The _initialising flag lets only one run proceed at a time. Show sets the bound
 * properties and then raises their change notifications together on the main thread.
 */
using System;
using System.Threading.Tasks;
using VoiceTools.Core.Properties;
using VoiceTools.Core.Services.Interfaces;
using VoiceTools.Core.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VoiceTools.Core.ViewModels
{
    /// <summary>
    /// The start page: opens the microphone, then hands over to the main page. A failure shows the
    /// reason and a button that tries again.
    /// </summary>
    public class InitViewModel : ViewModelBase
    {
        IAudioManager _audioManager;
        IDataService _dataService;
        ISettingsService _settingsService;
        IPurchaseService _purchaseService;
        IReviewService _reviewService;
        IAnalyticsService _analyticsService;
        /// <summary>
        /// Set while a run is in progress, so Appearing and the button cannot start overlapping
        /// runs.
        /// </summary>
        bool _initialising;

        public InitViewModel(IAudioManager audioManager, IDataService dataService, ISettingsService settingsService, IPurchaseService purchaseService, IReviewService reviewService, IAnalyticsService analyticsService)
        {
            _audioManager = audioManager;
            _dataService = dataService;
            _settingsService = settingsService;
            _purchaseService = purchaseService;
            _reviewService = reviewService;
            _analyticsService = analyticsService;
        }

        public ImageSource Icon { get; } = ImageSource.FromFile("icon");
        public bool Icon_Visible { get; private set; } = true;
        public string Text { get; private set; }
        public int TextPlacement { get; private set; } = 1;
        public string PrimaryButton_Text { get; private set; }
        public bool PrimaryButton_Visible { get; private set; }
        /// <summary>
        /// A new Command on each read; both Retry and Grant Permission run the same sequence.
        /// </summary>
        public Command PrimaryButton_Command => new Command(async () => await InitialiseAsync());

        public override void Appearing()
        {
            base.Appearing();
            // Not awaited: every exception is caught inside InitialiseAsync.
            _ = InitialiseAsync();
        }

        async Task InitialiseAsync()
        {
            if (_initialising)
            {
                return;
            }
            _initialising = true;
            Show(Resources.Init_Initialising, null);
            try
            {
                // The microphone must open before the data service starts; a failure in either
                // step goes to the catch block and skips the page swap.
                await _audioManager.OpenAsync(_settingsService.Audio_HighSampleRate, _settingsService.Audio_UseBluetooth, _settingsService.Audio_NoiseCancelation);
                await _dataService.Start();
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    // The page swap runs on the main thread because the awaits before it may
                    // resume elsewhere.
                    Application.Current.MainPage = Device.RuntimePlatform == Device.iOS ? new MainPageiOS() : new MainPageAndroid();
                });
                _purchaseService.SilentCheckMonthly();
                await _purchaseService.PromptForPurchaseIfAppropriateAsync();
                await _reviewService.PromptForReviewIfAppropriateAsync();
            }
            catch (Exception ex)
            {
                _analyticsService.TrackError(ex);
                // An empty exception message falls back to the generic microphone failure text.
                var reason = string.IsNullOrEmpty(ex.Message) ? Resources.Init_CheckMicrophoneFail : ex.Message;
                // A refused permission gets the grant-permission label; any other error gets the
                // retry label.
                Show($"{Resources.Init_CheckMicrophone} {reason}", ex is UnauthorizedAccessException ? Resources.Init_UI_GrantPermission : Resources.Init_UI_Retry);
            }
            finally
            {
                // Cleared on success or failure, so the button can start another run.
                _initialising = false;
            }
        }

        /// <summary>
        /// A null buttonText is the progress state: icon shown, placement 1, no button. Any other
        /// value hides the icon, uses placement 0 and shows the button.
        /// </summary>
        void Show(string text, string buttonText)
        {
            Text = text;
            Icon_Visible = buttonText == null;
            TextPlacement = buttonText == null ? 1 : 0;
            PrimaryButton_Text = buttonText;
            PrimaryButton_Visible = buttonText != null;
            // Notifications are raised on the main thread because Show can be called after awaits
            // that resume off it.
            Device.BeginInvokeOnMainThread(() =>
            {
                RaisePropertyChanged(nameof(Text));
                RaisePropertyChanged(nameof(Icon_Visible));
                RaisePropertyChanged(nameof(TextPlacement));
                RaisePropertyChanged(nameof(PrimaryButton_Text));
                RaisePropertyChanged(nameof(PrimaryButton_Visible));
            });
        }
    }
}
