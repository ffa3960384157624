/*
 * Microphone input, playback, tones and MP4 export of 16-bit samples. InitViewModel opens it with
 * the high-sample-rate, Bluetooth and noise-cancellation settings before starting the data
 * service, and a failed open shows the error screen there.
 */
using System.Threading;
using System.Threading.Tasks;
using VoiceTools.Core.Models;

namespace VoiceTools.Core.Services.Interfaces
{
    public interface IAudioManager
    {
        int? Frequency { get; }
        bool StereoRecord { get; }

        Task SaveToMP4Async(short[] audioData, int sampleRate, string filename, CancellationToken cancellationToken);
        bool IsVolumeZero();
        Task<int> OpenAsync(bool highQuality, bool useBluetooth, bool useHardwareNoiseCancelation);
        void Close();
        Task StopAsync();
        Task StopListenAsync();
        void StopPlay();
        void StopTone();
        Task PlayAsync(short[] audioData);
        Task ListenAsync(AudioBuffer audioBuffer, bool wait = false);
        Task TonePlayAsync(float freq);
    }
}
