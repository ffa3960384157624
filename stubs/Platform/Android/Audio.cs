// Stand-in for Android's audio device (Android.Media, Android.Media.Audiofx). The microphone
// (AudioRecord) hears the 16-bit PCM WAV file named by ANDROID_MIC_WAV, resampled to the rate the
// app opened, looped and delivered in real time; silence when unset. The speaker (AudioTrack)
// plays in real time and appends what it plays to the WAV file named by ANDROID_SPEAKER_WAV.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Android.Media
{
    public enum Stream { Music = 3 }
    public enum Mode { Normal = 0 }
    public enum AudioSource { VoiceRecognition = 6 }
    public enum ChannelIn { Mono = 16, Stereo = 12 }
    public enum ChannelOut { Mono = 4, Stereo = 12 }
    public enum Encoding { Pcm16bit = 2 }
    public enum RecordState { Stopped = 1, Recording = 3 }
    public enum PlayState { Stopped = 1, Paused = 2, Playing = 3 }
    public enum AudioTrackMode { Static = 0, Stream = 1 }
    public enum AudioUsageKind { Media = 1 }
    public enum AudioContentType { Speech = 1 }

    public class AudioManager
    {
        public const string PropertyOutputSampleRate = "android.media.property.OUTPUT_SAMPLE_RATE";

        private int _musicVolume = 10;

        public bool MicrophoneMute { get; set; }
        public Mode Mode { get; set; }
        public bool SpeakerphoneOn { get; set; }
        public bool BluetoothScoOn { get; private set; }

        /// <summary>
        /// Always reports 44100 whatever the device, where Android gives the device's native output
        /// rate; other property names give null.
        /// </summary>
        public string GetProperty(string name) => name == PropertyOutputSampleRate ? "44100" : null;

        /// <summary>
        /// One volume is shared by every stream, starts at 10 and is never clamped to a maximum,
        /// unlike Android's per-stream volumes.
        /// </summary>
        public int GetStreamVolume(Stream stream) => _musicVolume;

        public void SetStreamVolume(Stream stream, int index, int flags) => _musicVolume = index;

        /// <summary>
        /// Turns SCO on at once, where on Android connecting is asynchronous and reported later by
        /// a broadcast.
        /// </summary>
        public void StartBluetoothSco() => BluetoothScoOn = true;

        public void StopBluetoothSco() => BluetoothScoOn = false;
    }

    /// <summary>Reads and writes 16-bit PCM WAV files.</summary>
    internal static class Wav
    {
        /// <summary>The file's samples, mixed to mono and resampled to the given rate.</summary>
        public static short[] ReadMono(string path, int sampleRate)
        {
            var bytes = File.ReadAllBytes(path);
            int channels = 0, rate = 0, bits = 0, position = 12;
            while (position + 8 <= bytes.Length)
            {
                var id = System.Text.Encoding.ASCII.GetString(bytes, position, 4);
                var size = BitConverter.ToInt32(bytes, position + 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(bytes, position + 10);
                    rate = BitConverter.ToInt32(bytes, position + 12);
                    bits = BitConverter.ToInt16(bytes, position + 22);
                }
                else if (id == "data")
                {
                    if (bits != 16 || channels < 1)
                    {
                        throw new InvalidDataException(path + " is not 16-bit PCM");
                    }
                    var frames = Math.Min(size, bytes.Length - position - 8) / 2 / channels;
                    var mono = new float[frames];
                    for (int i = 0; i < frames; i++)
                    {
                        for (int c = 0; c < channels; c++)
                        {
                            mono[i] += BitConverter.ToInt16(bytes, position + 8 + (i * channels + c) * 2) / (float)channels;
                        }
                    }
                    var length = (int)((long)frames * sampleRate / rate);
                    var result = new short[length];
                    for (int i = 0; i < length; i++)
                    {
                        var source = (double)i * rate / sampleRate;
                        var index = (int)source;
                        var next = Math.Min(index + 1, frames - 1);
                        result[i] = (short)Math.Round(mono[index] + (mono[next] - mono[index]) * (source - index));
                    }
                    return result;
                }
                position += 8 + size + (size & 1);
            }
            throw new InvalidDataException(path + " has no data");
        }

        public static void Append(string path, short[] samples, int offset, int count, int sampleRate, int channels)
        {
            if (count <= 0)
            {
                return;
            }
            lock (typeof(Wav))
            {
                using (var file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                using (var writer = new BinaryWriter(file))
                {
                    if (file.Length < 44)
                    {
                        file.SetLength(0);
                        writer.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
                        writer.Write(36);
                        writer.Write(System.Text.Encoding.ASCII.GetBytes("WAVEfmt "));
                        writer.Write(16);
                        writer.Write((short)1);
                        writer.Write((short)channels);
                        writer.Write(sampleRate);
                        writer.Write(sampleRate * channels * 2);
                        writer.Write((short)(channels * 2));
                        writer.Write((short)16);
                        writer.Write(System.Text.Encoding.ASCII.GetBytes("data"));
                        writer.Write(0);
                    }
                    file.Seek(0, SeekOrigin.End);
                    for (int i = 0; i < count; i++)
                    {
                        writer.Write(samples[offset + i]);
                    }
                    var dataLength = (int)file.Length - 44;
                    file.Seek(4, SeekOrigin.Begin);
                    writer.Write(36 + dataLength);
                    file.Seek(40, SeekOrigin.Begin);
                    writer.Write(dataLength);
                }
            }
        }
    }

    public class AudioRecord : IDisposable
    {
        private static int _nextSessionId = 1;
        private readonly int _sampleRate;
        private readonly int _channels;
        private short[] _source;
        private Stopwatch _clock;
        private long _delivered;

        /// <summary>
        /// The audio source, encoding and buffer size are ignored; session ids simply count up from
        /// 1 within the process.
        /// </summary>
        public AudioRecord(AudioSource source, int sampleRate, ChannelIn channels, Encoding encoding, int bufferSize)
        {
            _sampleRate = sampleRate;
            _channels = channels == ChannelIn.Stereo ? 2 : 1;
            AudioSessionId = _nextSessionId++;
        }

        /// <summary>
        /// A fixed 4096 bytes for rates from 8000 to 48000 and -2 otherwise, where Android's size
        /// depends on the device, channels and encoding.
        /// </summary>
        public static int GetMinBufferSize(int sampleRate, ChannelIn channels, Encoding encoding) =>
            sampleRate >= 8000 && sampleRate <= 48000 ? 4096 : -2;

        public int AudioSessionId { get; }

        public RecordState RecordingState { get; private set; } = RecordState.Stopped;

        public void StartRecording()
        {
            var wav = Environment.GetEnvironmentVariable("ANDROID_MIC_WAV");
            _source = string.IsNullOrEmpty(wav) ? new short[_sampleRate] : Wav.ReadMono(wav, _sampleRate);
            _delivered = 0;
            _clock = Stopwatch.StartNew();
            RecordingState = RecordState.Recording;
        }

        public void Stop() => RecordingState = RecordState.Stopped;

        public void Release() => Stop();

        public void Dispose() => Stop();

        /// <summary>Waits until the samples asked for have been heard, then returns them.</summary>
        public async Task<int> ReadAsync(short[] buffer, int offset, int count)
        {
            var frames = count / _channels;
            while (RecordingState == RecordState.Recording && _clock.Elapsed.TotalSeconds * _sampleRate < _delivered + frames)
            {
                await Task.Delay(5);
            }
            if (RecordingState != RecordState.Recording)
            {
                return 0;
            }
            for (int i = 0; i < frames; i++)
            {
                var sample = _source.Length == 0 ? (short)0 : _source[(_delivered + i) % _source.Length];
                for (int c = 0; c < _channels; c++)
                {
                    buffer[offset + i * _channels + c] = sample;
                }
            }
            _delivered += frames;
            return frames * _channels;
        }
    }

    public class AudioAttributes
    {
        public class Builder
        {
            /// <summary>
            /// Usage, content type and stream type are all dropped, so every track built from these
            /// attributes behaves the same.
            /// </summary>
            public Builder SetUsage(AudioUsageKind usage) => this;
            public Builder SetContentType(AudioContentType contentType) => this;
            public Builder SetLegacyStreamType(Stream stream) => this;
            public AudioAttributes Build() => new AudioAttributes();
        }
    }

    public class AudioFormat
    {
        public int SampleRate { get; private set; }
        public ChannelOut ChannelMask { get; private set; }

        public class Builder
        {
            private readonly AudioFormat _format = new AudioFormat();
            public Builder SetEncoding(Encoding encoding) => this;
            public Builder SetChannelMask(ChannelOut mask) { _format.ChannelMask = mask; return this; }
            public Builder SetSampleRate(int rate) { _format.SampleRate = rate; return this; }
            public AudioFormat Build() => _format;
        }
    }

    public class AudioTrack : IDisposable
    {
        private readonly int _sampleRate;
        private readonly int _channels;
        private readonly AudioTrackMode _mode;
        private readonly int _bufferFrames;
        private short[] _static = new short[0];
        private long _streamWritten;
        private long _flushed;
        private Stopwatch _clock;

        public AudioTrack(AudioAttributes attributes, AudioFormat format, int bufferSizeInBytes, AudioTrackMode mode, int sessionId)
            : this(Stream.Music, format.SampleRate, format.ChannelMask, Encoding.Pcm16bit, bufferSizeInBytes, mode)
        {
        }

        public AudioTrack(Stream stream, int sampleRate, ChannelOut channels, Encoding encoding, int bufferSizeInBytes, AudioTrackMode mode)
        {
            _sampleRate = sampleRate;
            _channels = channels == ChannelOut.Stereo ? 2 : 1;
            _mode = mode;
            // Only mono and stereo are told apart; the buffer size here just bounds how many
            // frames stream writes may run ahead of playback.
            _bufferFrames = bufferSizeInBytes / 2 / _channels;
        }

        public static int GetMinBufferSize(int sampleRate, ChannelOut channels, Encoding encoding) =>
            sampleRate >= 4000 && sampleRate <= 192000 ? 4096 : -2;

        public PlayState PlayState { get; private set; } = PlayState.Stopped;

        /// <summary>Frames played since Play, at the track's rate.</summary>
        public int PlaybackHeadPosition
        {
            get
            {
                if (_clock == null)
                {
                    return 0;
                }
                var written = _mode == AudioTrackMode.Static ? _static.Length / _channels : _streamWritten;
                return (int)Math.Min(written, (long)(_clock.Elapsed.TotalSeconds * _sampleRate));
            }
        }

        public async Task<int> WriteAsync(short[] data, int offset, int count)
        {
            if (_mode == AudioTrackMode.Static)
            {
                _static = new short[count];
                Array.Copy(data, offset, _static, 0, count);
                return count;
            }
            // A stream track accepts data while its buffer has room, so writing takes real time.
            while (PlayState == PlayState.Playing && _streamWritten - PlaybackHeadPosition > _bufferFrames)
            {
                await Task.Delay(5);
            }
            Speaker(data, offset, count);
            _streamWritten += count / _channels;
            return count;
        }

        public void Play()
        {
            _clock = Stopwatch.StartNew();
            PlayState = PlayState.Playing;
        }

        public void Stop()
        {
            // A static clip reaches the speaker file only when Stop is called while playing, and
            // only up to the head position at that moment.
            if (_mode == AudioTrackMode.Static && PlayState == PlayState.Playing)
            {
                var head = PlaybackHeadPosition * (long)_channels;
                Speaker(_static, (int)_flushed, (int)(head - _flushed));
                _flushed = head;
            }
            PlayState = PlayState.Stopped;
        }

        /// <summary>
        /// Only stops the track; Android's release also frees it so it can't be used again.
        /// </summary>
        public void Release() => Stop();

        public void Dispose() => Stop();

        private void Speaker(short[] data, int offset, int count)
        {
            var wav = Environment.GetEnvironmentVariable("ANDROID_SPEAKER_WAV");
            if (!string.IsNullOrEmpty(wav))
            {
                Wav.Append(wav, data, offset, count, _sampleRate, _channels);
            }
        }
    }
}

namespace Android.Media.Audiofx
{
    public class AudioEffect : IDisposable
    {
        protected AudioEffect(int audioSession)
        {
            AudioSession = audioSession;
        }

        public int AudioSession { get; }

        public bool Enabled { get; private set; }

        /// <summary>
        /// Always returns 0 and never reports an error.
        /// </summary>
        public int SetEnabled(bool enabled)
        {
            Enabled = enabled;
            Console.WriteLine($"AudioEffect: {GetType().Name} on session {AudioSession} enabled={enabled}");
            return 0;
        }

        public void Dispose()
        {
        }
    }

    public class NoiseSuppressor : AudioEffect
    {
        private NoiseSuppressor(int audioSession) : base(audioSession)
        {
        }

        public static NoiseSuppressor Create(int audioSession) => new NoiseSuppressor(audioSession);
    }

    public class AutomaticGainControl : AudioEffect
    {
        private AutomaticGainControl(int audioSession) : base(audioSession)
        {
        }

        /// <summary>
        /// Always false here, yet Create still returns an effect; on Android Create returns null
        /// when the device lacks the effect.
        /// </summary>
        public static bool IsAvailable => false;

        public static AutomaticGainControl Create(int audioSession) => new AutomaticGainControl(audioSession);
    }
}
