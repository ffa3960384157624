/*
 * Draws the pitch chart from back to front: optional reference banners, a gray line every 50 Hz
 * from 50 to 500, the pitch samples as blue dots overlaid with a red line, Hz labels, and the
 * playhead. The vertical range is read from the settings service on each frame, and every helper
 * gets the same range, so banners, grid and data line up.
 */
using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using VoiceTools.Core.Models;
using VoiceTools.Core.Properties;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Extensions = SkiaSharp.Views.Forms.Extensions;

namespace VoiceTools.Core.Controls
{
    [Preserve(AllMembers = true)]
    public class ChartPitchView : ChartBaseView
    {
        protected override void OnPaintSurface(SKPaintGLSurfaceEventArgs e)
        {
            // With the render loop off nothing is painted, not even the background.
            if (!RenderLoopEnabled)
            {
                return;
            }

            try
            {
                // Must come first: it refreshes _pixelFactor and _renderTime, which the helpers
                // below read.
                base.OnPaintSurface(e);

                var canvasSize = e.BackendRenderTarget.Size;
                var canvas = e.Surface.Canvas;

                int minYValue = _settingsService.Pitch_RangeLow;
                int maxYValue = _settingsService.Pitch_RangeHigh;
                var recordTimeInMS = _settingsService.Audio_RecordTimeInSeconds * 1000;

                var valueFactor = canvasSize.Height / (double) (maxYValue - minYValue);

                canvas.Clear(BackgroundColor.ToSKColor());

                // Drawn in this order, so where the androgynous and male bands overlap (155 to
                // 165) the male band covers it; the target banner below covers all three.
                if (_settingsService.Pitch_ShowGenderRange)
                {
                    fillBanner(canvas, canvasSize, minYValue, maxYValue, 310, 180,
                        Color.LightPink, Properties.Resources.Pitch_Chart_Female);

                    fillBanner(canvas, canvasSize, minYValue, maxYValue, 180, 155,
                        Color.LightGray, Properties.Resources.Pitch_Chart_Androgynous);

                    fillBanner(canvas, canvasSize, minYValue, maxYValue, 165, 85,
                        Color.LightBlue, Properties.Resources.Pitch_Chart_Male);
                }

                if (_settingsService.Pitch_ShowTarget)
                {
                    fillBanner(canvas, canvasSize, minYValue, maxYValue, _settingsService.Pitch_TargetHigh,
                        _settingsService.Pitch_TargetLow,
                        Color.LightGreen, Properties.Resources.Pitch_Chart_Target);
                }

                using (var paint = new SKPaint
                {
                    Color = Color.LightSlateGray.ToSKColor()
                })
                {
                    for (var i = 50; i <= 500; i += 50)
                    {
                        canvas.DrawLine(0, (float) (canvasSize.Height - ((i - minYValue) * valueFactor)),
                            canvasSize.Width, (float) (canvasSize.Height - ((i - minYValue) * valueFactor)), paint);
                    }
                }

                // 800 ms is the longest run of missing samples the red line still bridges; longer
                // breaks split it.
                DrawFloatData_Dots(canvas, Color.Blue, canvasSize, minYValue, maxYValue, 800,
                    _dataService.SnapShots_Pitch);
                DrawFloatData(canvas, Color.Red, canvasSize, minYValue, maxYValue, 800,
                    _dataService.SnapShots_Pitch);

                using (var paint = new SKPaint
                {
                    Color = Color.Black.ToSKColor(),
                    TextSize = (float) (10 * _pixelFactor)
                })
                {
                    for (var i = 50; i <= 500; i += 50)
                    {
                        // Each label sits 2 pixels above its grid line.
                        canvas.DrawText(String.Format("{0} Hz", i),
                            new SKPoint(10,
                                (float) (canvasSize.Height - ((i - minYValue) * valueFactor)) - 2), paint);
                    }
                }

                //status line
                DrawStatusLine(canvas, canvasSize, recordTimeInMS);
            }
            catch (Exception ex)
            {
                // Any failure during the frame is reported and swallowed, so a frame can be left
                // half drawn while the view keeps running.
                Ioc.Resolve<IAnalyticsService>().TrackErrorOnce(ex);
            }
        }
    }
}
