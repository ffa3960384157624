/*
 * Harmonics page model: it reuses the common replay and phrase behaviour and exposes the latest
 * harmonic snapshot from the data service.
 */
using VoiceTools.Core.Models;
using VoiceTools.Core.Services.Interfaces;

namespace VoiceTools.Core.ViewModels
{
    public class HarmonicsViewModel : CommonViewModel
    {
        public HarmonicsViewModel(IDataService dataService, IAnalyticsService analyticsService, IReviewService reviewService)
            : base(dataService, analyticsService, reviewService, "Harmonics")
        {
        }

        public override void Appearing()
        {
            base.Appearing();

            // Starts the data service, then enables pitch and spectrum and turns resonance off.
            _dataService.Start();
            _dataService.Calculate_Pitch = true;
            _dataService.Calculate_Spectrum = true;
            _dataService.Calculate_Resonance = false;
        }

        public HarmonicData HarmonicData
        {
            get
            {
                return _dataService.SnapShots_Harmonics;
            }
        }

    }
}
