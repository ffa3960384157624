/*
 * Diagnostic chart that plots the pitch series as a red line over a fixed 50 to 800 range, shows
 * the data service's TestMessage near the bottom, and draws the playhead. Unlike the pitch and
 * volume charts, it paints whether or not the render loop is enabled. The message is sampled at
 * most every 200 ms through a stopwatch started in the constructor, so it stays readable while
 * frames repeat quickly. The playhead position is computed inline, the same way DrawStatusLine
 * does it.
 */
using System;
using System.Diagnostics;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using VoiceTools.Core.Models;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Extensions = SkiaSharp.Views.Forms.Extensions;

namespace VoiceTools.Core.Controls
{
    [Preserve(AllMembers = true)]
    public class ChartTestView : ChartBaseView
    {
        /// <summary>
        /// Text currently shown; kept between frames and replaced only when the stopwatch allows.
        /// </summary>
        private string _testMessage = "";
        /// <summary>
        /// Measures the time since the message was last taken; it runs from construction.
        /// </summary>
        private Stopwatch _testMessageStopWatch = new Stopwatch();

        public ChartTestView()
        {
            _testMessageStopWatch.Start();
        }

        protected override void OnPaintSurface(SKPaintGLSurfaceEventArgs e)
        {
            try
            {
                // Refreshes _pixelFactor and _renderTime before anything reads them.
                base.OnPaintSurface(e);

                var canvasSize = e.BackendRenderTarget.Size;
                var canvas = e.Surface.Canvas;

                var paintRed = new SKPaint
                {
                    Color = Color.Red.ToSKColor(),
                    StrokeWidth = 1f,
                    Style = SKPaintStyle.Stroke,
                    IsAntialias = true,
                    PathEffect = SKPathEffect.CreateCorner(20)
                };

                var paintBlue = new SKPaint
                {
                    Color = Color.Blue.ToSKColor(),
                    StrokeWidth = 1f,
                    Style = SKPaintStyle.Stroke,
                    IsAntialias = true,
                    PathEffect = SKPathEffect.CreateCorner(20)
                };

                var paintLimeGreen = new SKPaint
                {
                    Color = Color.Green.ToSKColor(),
                    StrokeWidth = 3f,
                    Style = SKPaintStyle.Stroke,
                    IsAntialias = true,
                    PathEffect = SKPathEffect.CreateCorner(20)
                };

                var paintPurple = new SKPaint
                {
                    Color = Color.Purple.ToSKColor(),
                    StrokeWidth = 1f,
                    Style = SKPaintStyle.Stroke,
                    IsAntialias = true,
                    PathEffect = SKPathEffect.CreateCorner(20)
                };

                var paintOrange = new SKPaint
                {
                    Color = Color.OrangeRed.ToSKColor(),
                    StrokeWidth = 1f,
                    Style = SKPaintStyle.Stroke,
                    IsAntialias = true,
                    PathEffect = SKPathEffect.CreateCorner(20)
                };

                var pathRedFiltered = new SKPath();
                var pathBlueFiltered = new SKPath();
                var pathGreenFiltered = new SKPath();
                var pathPurpleFiltered = new SKPath();
                var pathOrangeFiltered = new SKPath();

                var lastRed = SKPoint.Empty;
                var lastBlue = SKPoint.Empty;
                var lastGreen = SKPoint.Empty;
                var lastPurple = SKPoint.Empty;
                var lastOrange = SKPoint.Empty;

                var recordTimeInMS = _settingsService.Audio_RecordTimeInSeconds * 1000;
                var canvasHeight = canvasSize.Height;

                canvas.Clear(BackgroundColor.ToSKColor());

                // Fixed range 50..800 and an 800 ms gap threshold, independent of the pitch
                // settings.
                DrawFloatData(canvas, Color.Red, canvasSize, 50, 800, 800, _dataService.SnapShots_Pitch);

                // A new message is taken only after more than 200 ms, and the timing then starts
                // over.
                if (_testMessageStopWatch.ElapsedMilliseconds > 200)
                {
                    _testMessage = _dataService.TestMessage;
                    _testMessageStopWatch.Restart();
                }

                using (var paint = new SKPaint
                {
                    Color = Color.Black.ToSKColor(),
                    TextSize = (float) (10 * _pixelFactor)
                })
                {
                    for (var i = 50; i <= 500; i += 50)
                    {
                        // A null message is drawn as an empty string.
                        canvas.DrawText(_testMessage ?? "",
                            new SKPoint(10,
                                canvasHeight - 30), paint);
                    }
                }


                //status line
                var rtX = -1f;
                // Listening: the playhead sits at the right edge minus the elapsed share of the
                // record window. With a 1000-pixel canvas, a 5000 ms window and 1000 ms since
                // SnapShotStartTime, it is at 800.
                if (_dataService.Status == DataService.DataAnalyseStatusEnum.Listening)
                {
                    rtX = canvasSize.Width - (float) (_renderTime.Subtract(_dataService.SnapShotStartTime)
                                                          .TotalMilliseconds /
                                                      recordTimeInMS *
                                                      canvasSize.Width);
                }
                else if (_dataService.Status == DataService.DataAnalyseStatusEnum.Replaying)
                {
                    rtX = canvasSize.Width - (float) (_renderTime.Subtract(_dataService.SnapShotStartTime)
                                                          .TotalMilliseconds /
                                                      recordTimeInMS *
                                                      canvasSize.Width);

                    // Replaying: clamp to the left edge, then advance by the time passed since
                    // _renderTime stopped updating; 500 ms later, with the numbers above, that
                    // adds 100 pixels.
                    if (rtX < 0)
                    {
                        rtX = 0;
                    }

                    rtX += (float) (DateTime.UtcNow.Subtract(_renderTime).TotalMilliseconds /
                                    recordTimeInMS * canvasSize.Width);
                }

                // Outside (0, width), including the -1 left by any other status, no line is drawn.
                if (rtX > 0 && rtX < canvasSize.Width)
                    using (var paint = new SKPaint
                    {
                        Color = Color.Gray.ToSKColor()
                    })
                    {
                        canvas.DrawLine(rtX, 0, rtX, canvasSize.Height, paint);
                    }
            }
            catch (Exception ex)
            {
                // Errors are reported and swallowed so the view keeps painting.
                Ioc.Resolve<IAnalyticsService>().TrackErrorOnce(ex);
            }
        }
    }
}
