using System;
using System.Linq;
using Xamarin.Forms.Internals;

namespace VoiceTools.Core.Controls
{
    /// <summary>
    /// Live spectrum over time. Its colour schemes and frequency scales are chosen in Settings.
    /// </summary>
    [Preserve(AllMembers = true)]
    public partial class SpectrogramView : ChartBaseView
    {
        /// <summary>
        /// Stored as ints; 0 is the default that Reset picks.
        /// </summary>
        public enum SpectrogramColorSchemeEnum
        {
            Plasma,
            Viridis,
            Turbo,
            Magma,
            Lopora,
            Inferno
        }

        public enum SpectrogramScaleEnum
        {
            ERB,
            Mel,
            Linear,
            Logarithmic
        }

        // 256 colours each, packed as RGBA bytes in memory (R in the low byte), from the schemes'
        // key colours.
        public static readonly int[] COLORS_PLASMA = Gradient(0x0D0887, 0x7E03A8, 0xCC4778, 0xF89540, 0xF0F921);
        public static readonly int[] COLORS_VIRIDIS = Gradient(0x440154, 0x3B528B, 0x21918C, 0x5EC962, 0xFDE725);
        public static readonly int[] COLORS_TURBO = Gradient(0x30123B, 0x4686FB, 0x1BE5B5, 0xA4FC3C, 0xFBB938, 0x7A0403);
        public static readonly int[] COLORS_MAGMA = Gradient(0x000004, 0x51127C, 0xB73779, 0xFC8961, 0xFCFDBF);
        public static readonly int[] COLORS_LOPORA = Gradient(0x000000, 0x00007F, 0x008000, 0xFFFF00, 0xFFFFFF);
        public static readonly int[] COLORS_INFERNO = Gradient(0x000004, 0x57106E, 0xBC3754, 0xF98E09, 0xFCFFA4);

        /// <summary>
        /// The frequency (Hz) on the given scale: ERB number, mel, Hz, or log10(1 + Hz).
        /// </summary>
        public static double GetValue(double frequency, SpectrogramScaleEnum scale)
        {
            switch (scale)
            {
                case SpectrogramScaleEnum.ERB:
                    return 21.4 * Math.Log10(1 + 0.00437 * frequency);
                case SpectrogramScaleEnum.Mel:
                    return 2595 * Math.Log10(1 + frequency / 700);
                case SpectrogramScaleEnum.Logarithmic:
                    return Math.Log10(1 + frequency);
                default:
                    return frequency;
            }
        }

        private static int[] Gradient(params int[] rgbKeys)
        {
            return Enumerable.Range(0, 256).Select(i =>
            {
                var position = i / 255.0 * (rgbKeys.Length - 1);
                var key = Math.Min((int)position, rgbKeys.Length - 2);
                var t = position - key;
                int Channel(int shift) => (int)Math.Round(((rgbKeys[key] >> shift) & 0xFF) * (1 - t) + ((rgbKeys[key + 1] >> shift) & 0xFF) * t);
                return unchecked((int)0xFF000000) | Channel(0) << 16 | Channel(8) << 8 | Channel(16);
            }).ToArray();
        }
    }
}
