/*
 * Paints each frame of the spectrogram into a bitmap whose columns are time, newest at the right,
 * and whose rows are frequency on the chosen scale. Each cell is coloured from its FFT magnitude,
 * and pitch and resonance dots and the status line are drawn on top. Pixel rows are mapped to FFT
 * buckets once per frame by inverting the scale with a bisection search. Snapshot columns come
 * from each timestamp's age against the render time. An exception in a frame is reported and that
 * frame is abandoned.
 */
using System;
using System.Linq;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using VoiceTools.Core.Models;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Forms;

namespace VoiceTools.Core.Controls
{
    public partial class SpectrogramView
    {
        // Magnitudes from MIN_DB to MAX_DB span the colour table.
        const float MIN_DB = 40;
        /// <summary>
        /// For example, 90 dB gives level 0.5 and colour index 127; values outside the range clamp
        /// to the ends of the table.
        /// </summary>
        const float MAX_DB = 140;

        protected override unsafe void OnPaintSurface(SKPaintGLSurfaceEventArgs e)
        {
            if (!RenderLoopEnabled)
            {
                return;
            }

            try
            {
                base.OnPaintSurface(e);

                var canvasSize = e.BackendRenderTarget.Size;
                var canvas = e.Surface.Canvas;
                var scale = _settingsService.Spectrogram_Scale;
                var colors = ColorTable(_settingsService.Spectrogram_ColorScheme);
                // The full canvas width covers this many milliseconds.
                var recordTimeInMS = _settingsService.Audio_RecordTimeInSeconds * 1000;
                var maxValue = GetValue(SpectrogramScaleView.MAXFREQ, scale);

                // The FFT bucket shown on each row, top row at MAXFREQ.
                var hzPerBucket = _dataService.SampleRateLowPitch / DataService.WINDOWSIZE;
                // Row centres run down from the top, where y = 0 sits near maxValue. Each scale
                // position is turned back into Hz and then into a bucket index; for example, a row
                // at 500 Hz with 10 Hz per bucket reads bucket 50.
                var rowBucket = Enumerable.Range(0, canvasSize.Height)
                    .Select(y => (int)(FrequencyAt((1 - (y + 0.5) / canvasSize.Height) * maxValue, scale) / hzPerBucket))
                    .ToArray();

                SnapShot_Spectrogram[] snapShots;
                // Only the copy runs under the lock; drawing then works on a stable array while
                // new snapshots can still arrive.
                lock (_dataService.SnapShots_Spectrogram)
                {
                    snapShots = _dataService.SnapShots_Spectrogram.ToArray();
                }
                using (var bitmap = new SKBitmap(canvasSize.Width, canvasSize.Height, SKColorType.Rgba8888, SKAlphaType.Premul))
                {
                    int* pixels = (int*)bitmap.GetPixels().ToPointer();
                    for (int i = 0; i < canvasSize.Width * canvasSize.Height; i++)
                    {
                        // Starting from the lowest colour makes columns without data look like
                        // silence.
                        pixels[i] = colors[0];
                    }

                    // Each snapshot fills the columns from its time to the next one's.
                    for (int s = 0; s < snapShots.Length; s++)
                    {
                        var data = snapShots[s].Data;
                        var x0 = Math.Max(0, ColumnAt(snapShots[s].TimeStamp, canvasSize.Width, recordTimeInMS));
                        // The last snapshot reaches the right edge. Clamping keeps columns on the
                        // bitmap, and a snapshot whose x1 is at or below x0 draws nothing.
                        var x1 = Math.Min(canvasSize.Width, s + 1 < snapShots.Length ? ColumnAt(snapShots[s + 1].TimeStamp, canvasSize.Width, recordTimeInMS) : canvasSize.Width);
                        for (int y = 0; y < canvasSize.Height; y++)
                        {
                            // Rows above the highest bucket in the data keep the background
                            // colour.
                            if (data == null || rowBucket[y] >= data.Length)
                            {
                                continue;
                            }
                            var level = (data[rowBucket[y]] - MIN_DB) / (MAX_DB - MIN_DB);
                            var color = colors[(int)(Math.Max(0, Math.Min(1, level)) * 255)];
                            for (int x = x0; x < x1; x++)
                            {
                                pixels[y * canvasSize.Width + x] = color;
                            }
                        }
                    }
                    canvas.DrawBitmap(bitmap, 0, 0);
                }

                // Turns a frequency into a pixel distance proportional to its scale value; MAXFREQ
                // maps to the full height.
                Func<float, float> scaleFunc = frequency => (float)(GetValue(frequency, scale) / maxValue * canvasSize.Height);
                if (_settingsService.Spectrogram_ShowPitch)
                {
                    DrawFloatData_Dots(canvas, Color.White, canvasSize, 800, _dataService.SnapShots_Pitch, scaleFunc);
                }
                if (_settingsService.Spectrogram_ShowR1)
                {
                    DrawFloatData_Dots(canvas, Color.Red, canvasSize, 800, _dataService.SnapShots_R1, scaleFunc);
                }
                if (_settingsService.Spectrogram_ShowR2)
                {
                    DrawFloatData_Dots(canvas, Color.LimeGreen, canvasSize, 800, _dataService.SnapShots_R2, scaleFunc);
                }

                DrawStatusLine(canvas, canvasSize, recordTimeInMS);
            }
            catch (Exception ex)
            {
                // The exception is reported and the frame dropped, instead of escaping the paint
                // handler.
                Ioc.Resolve<IAnalyticsService>().TrackErrorOnce(ex);
            }
        }

        int ColumnAt(DateTime timeStamp, int width, int recordTimeInMS)
        {
            // The timestamp's age before _renderTime, as a share of the record time, counted back
            // from the right edge. For example, width 1000, a record time of 10000 ms and an age
            // of 2500 ms give 750; ages beyond the record time give negative columns.
            return (int)(width - _renderTime.Subtract(timeStamp).TotalMilliseconds / recordTimeInMS * width);
        }

        /// <summary>
        /// The frequency whose value on the scale is the one given; every scale rises with frequency.
        /// </summary>
        static double FrequencyAt(double value, SpectrogramScaleEnum scale)
        {
            double low = 0, high = SpectrogramScaleView.MAXFREQ;
            // Each pass halves the interval, leaving it MAXFREQ / 2^30 wide; a value above the top
            // of the scale converges on MAXFREQ.
            for (int i = 0; i < 30; i++)
            {
                var middle = (low + high) / 2;
                if (GetValue(middle, scale) < value)
                {
                    low = middle;
                }
                else
                {
                    high = middle;
                }
            }
            return low;
        }

        static int[] ColorTable(SpectrogramColorSchemeEnum scheme)
        {
            switch (scheme)
            {
                case SpectrogramColorSchemeEnum.Viridis: return COLORS_VIRIDIS;
                case SpectrogramColorSchemeEnum.Turbo: return COLORS_TURBO;
                case SpectrogramColorSchemeEnum.Magma: return COLORS_MAGMA;
                case SpectrogramColorSchemeEnum.Lopora: return COLORS_LOPORA;
                case SpectrogramColorSchemeEnum.Inferno: return COLORS_INFERNO;
                // Plasma, and any value outside the enum, use the Plasma table.
                default: return COLORS_PLASMA;
            }
        }
    }
}
