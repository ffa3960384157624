/*
 * Pitch page model: on each appearance it starts the data service and turns on only the pitch
 * calculation.
 */
using VoiceTools.Core.Services.Interfaces;

namespace VoiceTools.Core.ViewModels
{
    public class PitchViewModel : CommonViewModel
    {
        public PitchViewModel(IDataService dataService, IAnalyticsService analyticsService, IReviewService reviewService) : base(dataService, analyticsService, reviewService, "Pitch")
        {
        }

        public override void Appearing()
        {
            base.Appearing();

            // Start is not awaited; the flags are set as soon as it returns.
            _dataService.Start();
            _dataService.Calculate_Pitch = true;
            _dataService.Calculate_Spectrum = false;
            _dataService.Calculate_Resonance = false;
        }
    }
}
