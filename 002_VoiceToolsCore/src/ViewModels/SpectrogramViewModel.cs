/*
 * Starts audio capture when the spectrogram page appears and chooses the data service's analyses
 * from the saved overlay switches: spectrum always, pitch only when the pitch overlay is on, and
 * resonance when either resonance overlay is on.
 */
using System.Runtime.CompilerServices;
using VoiceTools.Core.Services.Interfaces;

namespace VoiceTools.Core.ViewModels
{
    public class SpectrogramViewModel : CommonViewModel
    {
        ISettingsService _settingsService;

        public SpectrogramViewModel(IDataService dataService, IAnalyticsService analyticsService, IReviewService reviewService, ISettingsService settingsService) : base(dataService, analyticsService, reviewService, "Spectrogram")
        {
            _settingsService = settingsService;
        }

        public override void Appearing()
        {
            base.Appearing();

            _dataService.Start();
            _dataService.Calculate_Pitch = _settingsService.Spectrogram_ShowPitch;
            _dataService.Calculate_Spectrum = true;
            // The switches are read once per appearance, so overlay changes made in settings take
            // effect here the next time this page appears.
            _dataService.Calculate_Resonance = _settingsService.Spectrogram_ShowR1 || _settingsService.Spectrogram_ShowR2;
        }
    }
}
