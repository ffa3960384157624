/*
 * Draws the volume chart on a fixed 0 to 120 scale: an optional target banner, gray lines every 10
 * units, the volume series as a red line, labels in db, and the playhead. It paints only while the
 * render loop is enabled, and relies on the base class for the time window and the walk over the
 * series.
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
    public class ChartVolumeView : ChartBaseView
    {
        protected override void OnPaintSurface(SKPaintGLSurfaceEventArgs e)
        {
            if (!RenderLoopEnabled)
            {
                return;
            }

            try
            {
                // Must precede the drawing so _pixelFactor and _renderTime are current.
                base.OnPaintSurface(e);

                var canvasSize = e.BackendRenderTarget.Size;
                var canvas = e.Surface.Canvas;

                var paint = new SKPaint()
                {
                    Color = Color.Red.ToSKColor(),
                    StrokeWidth = 3,
                    Style = SKPaintStyle.Stroke,
                    IsAntialias = true,
                    PathEffect = SKPathEffect.CreateCorner(20)
                };

                var path = new SKPath();

                int minYValue = 0, maxYValue = 120;
                var recordTimeInMS = _settingsService.Audio_RecordTimeInSeconds * 1000;

                // With a 600-pixel canvas this is 5 pixels per unit, so a value of 60 lies at y =
                // 300.
                var valueFactor = canvasSize.Height / (double) (maxYValue - minYValue);

                canvas.Clear(BackgroundColor.ToSKColor());

                // Target bounds come from settings but are placed on the same fixed 0..120 scale.
                if (_settingsService.Volume_ShowTarget)
                {
                    fillBanner(canvas, canvasSize, minYValue, maxYValue, _settingsService.Volume_TargetHigh,
                        _settingsService.Volume_TargetLow,
                        Color.LightGreen, Properties.Resources.Volume_Chart_Target);
                }

                using (var paintBackground = new SKPaint
                {
                    Color = Color.LightSlateGray.ToSKColor()
                })
                {
                    // Lines run from 0 to 120; the labels below start at 10, so the bottom line
                    // has no label.
                    for (var i = 0; i <= 120; i += 10)
                    {
                        canvas.DrawLine(0, (float) (canvasSize.Height - ((i - minYValue) * valueFactor)),
                            canvasSize.Width, (float) (canvasSize.Height - ((i - minYValue) * valueFactor)),
                            paintBackground);
                    }
                }


                // 1000 ms is the longest run of missing samples the line still bridges.
                DrawFloatData(canvas, Color.Red, canvasSize, minYValue, maxYValue, 1000, _dataService.SnapShots_Volume);

                using (var paint2 = new SKPaint
                {
                    Color = Color.Black.ToSKColor(),
                    TextSize = (float) (10 * _pixelFactor)
                })
                {
                    for (var i = 10; i <= 120; i += 10)
                    {
                        canvas.DrawText(string.Format("{0} db", i),
                            new SKPoint(10,
                                (float) (canvasSize.Height - ((i - minYValue) * valueFactor)) - 2), paint2);
                    }
                }

                paint.Dispose();
                path.Dispose();

                DrawStatusLine(canvas, canvasSize, recordTimeInMS);
            }
            catch (Exception ex)
            {
                // Failures are reported and swallowed, so the frame may be incomplete.
                Ioc.Resolve<IAnalyticsService>().TrackErrorOnce(ex);
            }
        }
    }
}
