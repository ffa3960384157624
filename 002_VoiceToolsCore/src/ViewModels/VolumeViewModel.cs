/*
 * Starts audio capture when the volume page appears, with the pitch, spectrum and resonance
 * analyses all switched off while capture itself keeps running.
 */
using System.Runtime.CompilerServices;
using VoiceTools.Core.Services.Interfaces;

namespace VoiceTools.Core.ViewModels
{
    public class VolumeViewModel : CommonViewModel
    {
        public VolumeViewModel(IDataService dataService, IAnalyticsService analyticsService, IReviewService reviewService) : base(dataService, analyticsService, reviewService, "Volume")
        {
        }

        public override void Appearing()
        {
            base.Appearing();

            _dataService.Start();
            _dataService.Calculate_Pitch = false;
            _dataService.Calculate_Spectrum = false;
            _dataService.Calculate_Resonance = false;
        }
    }
}
