/*
 * Resonance page model: on each appearance it starts the data service and turns on only the
 * resonance calculation.
 */
using VoiceTools.Core.Services.Interfaces;

namespace VoiceTools.Core.ViewModels
{
    public class ResonanceViewModel : CommonViewModel
    {
        public ResonanceViewModel(IDataService dataService, IAnalyticsService analyticsService, IReviewService reviewService) : base(dataService, analyticsService, reviewService, "Resonance")
        {
        }

        public override void Appearing()
        {
            base.Appearing();

            // Start is not awaited; the flags are set as soon as it returns.
            _dataService.Start();
            _dataService.Calculate_Pitch = false;
            _dataService.Calculate_Spectrum = false;
            _dataService.Calculate_Resonance = true;
        }
    }
}
