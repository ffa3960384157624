using System;
using System.IO;
using System.Linq;

namespace VoiceTools.Tests
{
    /// <summary>Test input: 16-bit PCM WAV files of voices and tones made here.</summary>
    public static class Audio
    {
        /// <summary>A voice-like tone: the fundamental and two harmonics, or silence at frequency 0.</summary>
        public static string Voice(double frequency, double seconds = 2, int rate = 44100, double level = 8000)
        {
            var path = Path.Combine(Path.GetTempPath(), $"voice-{frequency}-{seconds}-{rate}-{level}.wav");
            var samples = Enumerable.Range(0, (int)(seconds * rate)).Select(i =>
                (short)(level * (Math.Sin(2 * Math.PI * frequency * i / rate) + 0.5 * Math.Sin(4 * Math.PI * frequency * i / rate) + 0.3 * Math.Sin(6 * Math.PI * frequency * i / rate)))).ToArray();
            Write(path, samples, rate);
            return path;
        }

        /// <summary>A vowel: a 120 Hz pulse train through two resonances (formants) at f1 and f2.</summary>
        public static string Vowel(double f1, double f2, double seconds = 2, int rate = 44100)
        {
            var path = Path.Combine(Path.GetTempPath(), $"vowel-{f1}-{f2}-{rate}.wav");
            var signal = Enumerable.Range(0, (int)(seconds * rate)).Select(i => i % (rate / 120) == 0 ? 1.0 : 0.0).ToArray();
            foreach (var formant in new[] { f1, f2 })
            {
                double r = Math.Exp(-Math.PI * 80 / rate), c = 2 * r * Math.Cos(2 * Math.PI * formant / rate), y1 = 0, y2 = 0;
                for (int i = 0; i < signal.Length; i++)
                {
                    var y = signal[i] + c * y1 - r * r * y2;
                    y2 = y1;
                    y1 = y;
                    signal[i] = y;
                }
            }
            var peak = signal.Max(Math.Abs);
            Write(path, signal.Select(v => (short)(v / peak * 12000)).ToArray(), rate);
            return path;
        }

        /// <summary>Writes the whole file beside the old one, then puts it in its place, so an app still reading the old one never gets half a file.</summary>
        public static void Write(string path, short[] samples, int rate)
        {
            var temporary = path + "." + Guid.NewGuid().ToString("N");
            using var writer = new BinaryWriter(File.Create(temporary));
            writer.Write("RIFF"u8.ToArray());
            writer.Write(36 + samples.Length * 2);
            writer.Write("WAVEfmt "u8.ToArray());
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(rate);
            writer.Write(rate * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write("data"u8.ToArray());
            writer.Write(samples.Length * 2);
            foreach (var sample in samples)
            {
                writer.Write(sample);
            }
            writer.Dispose();
            File.Move(temporary, path, true);
        }

        /// <summary>The power of one frequency in the samples (Goertzel).</summary>
        public static double Power(short[] samples, int rate, double frequency)
        {
            double coefficient = 2 * Math.Cos(2 * Math.PI * frequency / rate), previous = 0, previous2 = 0;
            foreach (var sample in samples)
            {
                var current = sample + coefficient * previous - previous2;
                previous2 = previous;
                previous = current;
            }
            return (previous2 * previous2 + previous * previous - coefficient * previous * previous2) / samples.Length;
        }

        /// <summary>The samples of a 16-bit mono WAV file and its rate.</summary>
        public static (short[] Samples, int Rate) Read(string path)
        {
            var bytes = File.ReadAllBytes(path);
            var rate = BitConverter.ToInt32(bytes, 24);
            var samples = new short[(bytes.Length - 44) / 2];
            Buffer.BlockCopy(bytes, 44, samples, 0, samples.Length * 2);
            return (samples, rate);
        }
    }
}
