/*
 * Live analysis source that the views read: snapshot series for pitch, volume, R1, R2, harmonics
 * and the spectrogram, plus tone playback and status. The Calculate flags choose what is computed;
 * the pitch and resonance pages call Start and then set them. The spectrogram locks
 * SnapShots_Spectrogram while copying it.
 */
using System;
using System.Threading.Tasks;
using VoiceTools.Core.Models;

namespace VoiceTools.Core.Services.Interfaces
{
    public interface IDataService
    {
        int RecordTimeInSeconds { get; }
        DateTime SnapShotStartTime { get; }
        StatsModel Stats { get; }
        HarmonicData SnapShots_Harmonics { get; }
        FloatDataModel SnapShots_Pitch { get; }
        FloatDataModel SnapShots_Volume { get; }
        FloatDataModel SnapShots_R1 { get; }
        FloatDataModel SnapShots_R2 { get; }
        ReclycedLinkedList<SnapShot_Spectrogram> SnapShots_Spectrogram { get; }
        double SampleRateLowPitch { get; }
        bool Calculate_Pitch { get; set; }
        bool Calculate_Spectrum { get; set; }
        bool Calculate_Resonance { get; set; }
        string TestMessage { get; set; }
        float? ToneFrequency { get; }
        DataService.DataAnalyseStatusEnum Status { get; set; }

        event EventHandler StatusChanged;

        void ToneStop();
        Task TonePlayAsync(float freq);
        Task Start();
        void Stop();
        Task Replay();
    }
}
