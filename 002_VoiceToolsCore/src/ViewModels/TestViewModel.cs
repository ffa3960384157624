/*
 * Starts audio capture with the pitch, spectrum and resonance analyses all switched on whenever
 * the test page appears.
 */
using System.Runtime.CompilerServices;
using VoiceTools.Core.Services.Interfaces;

namespace VoiceTools.Core.ViewModels
{
    public class TestViewModel : CommonViewModel
    {
        public TestViewModel(IDataService dataService, IAnalyticsService analyticsService, IReviewService reviewService) : base(dataService, analyticsService, reviewService, "Test")
        {
        }

        public override void Appearing()
        {
            base.Appearing();

            // Capture is started before the analysis flags are set, the same order the other pages
            // use.
            _dataService.Start();
            _dataService.Calculate_Pitch = true;
            _dataService.Calculate_Spectrum = true;
            _dataService.Calculate_Resonance = true;
        }
    }
}
