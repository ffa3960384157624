/*
 * Base class for the SkiaSharp OpenGL chart views that plot time series from the data service on a
 * scrolling time axis. Subclasses override OnPaintSurface and call this base first, so
 * _pixelFactor and _renderTime are current. They then use the shared helpers to draw banners, dot
 * or line series and the playhead line. Each series helper asks the FloatDataModel for the index
 * range to show at _renderTime, then walks the ring buffer from the newest sample leftwards, one
 * fixed pixel step per sample. The RenderLoopEnabled bindable property switches the GL view's
 * continuous redraw on and off.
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
    public class ChartBaseView : SKGLView
    {
        /// <summary>
        /// Resolved once in the constructor; the helpers read Status, SnapShotStartTime and the
        /// data models from it.
        /// </summary>
        protected IDataService _dataService;
        protected ISettingsService _settingsService;
        /// <summary>
        /// Mirror of RenderLoopEnabled, so RenderLoopChanged can ignore a value that is already in
        /// effect.
        /// </summary>
        private bool _renderLoopEnabled;
        protected bool _clear;

        /// <summary>
        /// Time the charts are drawn for. It is updated on each paint only while listening, so in
        /// any other status it stays at the last listening frame and the plotted window stops
        /// scrolling.
        /// </summary>
        protected DateTime _renderTime = DateTime.UtcNow;
        protected DateTime _startTime = DateTime.UtcNow;
        /// <summary>
        /// Device pixels per layout unit, recomputed on each paint. Text sizes are multiplied by
        /// it, so a size of 10 stays 10 layout units on any screen density.
        /// </summary>
        protected double _pixelFactor = 1;

        public ChartBaseView()
        {
            // Both services come from the Ioc container at construction, so they must be
            // registered before any chart view is created.
            _dataService = Ioc.Resolve<IDataService>();
            _settingsService = Ioc.Resolve<ISettingsService>();
        }

        public bool RenderLoopEnabled
        {
            get => (bool) GetValue(RenderLoopEnabledProperty);
            set => SetValue(RenderLoopEnabledProperty, value);
        }

        /// <summary>
        /// Defaults to false; RenderLoopChanged runs when the bound value changes.
        /// </summary>
        public static readonly BindableProperty RenderLoopEnabledProperty =
            BindableProperty.Create(nameof(RenderLoopEnabled), typeof(bool), typeof(ChartBaseView), false,
                BindingMode.OneWay,
                propertyChanged: RenderLoopChanged);

        /// <summary>
        /// The check against _renderLoopEnabled keeps a value that is already in effect from
        /// touching HasRenderLoop again.
        /// </summary>
        public static void RenderLoopChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var value = (bool) newValue;
            var control = (ChartBaseView) bindable;
            if (value == control._renderLoopEnabled)
            {
                return;
            }

            control._renderLoopEnabled = value;
            control._clear = true;

            // While HasRenderLoop is true the GL view repaints continuously; while it is false,
            // frames come only from InvalidateSurface calls such as the one in OnTouch.
            control.HasRenderLoop = value;
        }

        protected override void OnTouch(SKTouchEventArgs e)
        {
            base.OnTouch(e);

            // Redraw after each touch so the chart reacts even when the render loop is off.
            InvalidateSurface();
        }

        protected override void OnPaintSurface(SKPaintGLSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);

            var canvasSize = e.BackendRenderTarget.Size;
            // Example: a backend target 1080 pixels wide on a view 360 units wide gives a factor
            // of 3.
            _pixelFactor = canvasSize.Width / (double) Width;

            if (_dataService.Status == DataService.DataAnalyseStatusEnum.Listening)
            {
                _renderTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Draws a vertical gray playhead. While listening, its x is the right edge minus the share
        /// of the record window that elapsed between SnapShotStartTime and _renderTime. With a
        /// 1000-pixel canvas, a 10000 ms window and 2500 ms elapsed, it sits at 750. Any status
        /// other than listening or replaying leaves x at -1, so nothing is drawn.
        /// </summary>
        protected void DrawStatusLine(SKCanvas canvas, SKSizeI canvasSize, int recordTimeInMS)
        {
            var rtX = -1f;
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

                // While replaying, the start position is clamped to the left edge, then moved
                // right by the time passed since _renderTime stopped updating, so the line sweeps
                // across the recorded window.
                if (rtX < 0)
                {
                    rtX = 0;
                }

                rtX += (float) (DateTime.UtcNow.Subtract(_renderTime).TotalMilliseconds /
                                recordTimeInMS * canvasSize.Width);
            }

            // Positions on or beyond either edge are not drawn.
            if (rtX > 0 && rtX < canvasSize.Width)
                using (var paint = new SKPaint
                {
                    Color = Color.Gray.ToSKColor()
                })
                {
                    canvas.DrawLine(rtX, 0, rtX, canvasSize.Height, paint);
                }
        }

        /// <summary>
        /// Plots each positive sample as a round dot, with scaleFunc turning the value into a
        /// height in pixels above the bottom edge.
        /// </summary>
        protected void DrawFloatData_Dots(SKCanvas canvas, Color color, SKSizeI canvasSize,
            int minTimeBetweenEntriesInMS, FloatDataModel floatData,
            Func<float, float> scaleFunc)
        {
            using (var path = new SKPath())
            using (var paint = new SKPaint
            {
                Color = color.ToSKColor(),
                StrokeWidth = 5f,
                StrokeCap = SKStrokeCap.Round,
                Style = SKPaintStyle.StrokeAndFill,
                IsAntialias = true
            })
            {
                var currentDataPoints = floatData.RawData;
                var currentDataPointsLength = floatData.RawDataLength;

                // The start and end indices bound the samples visible at _renderTime; startOffset
                // is used below as a distance in sample steps from the right edge.
                floatData.CalcRanges(_renderTime, out var startIndex, out var endIndex, out var startOffset);

                // Width divided by the number of samples the window holds: 1000 pixels over 10 s
                // at 20 ms per sample gives 500 samples, 2 pixels apart.
                var pixelsBetweenDataPoints = canvasSize.Width /
                                              (floatData.TimeInSeconds * 1000 / floatData.ResolutionInMs);
                // x of the newest sample, endIndex.
                var rt = canvasSize.Width - startOffset * pixelsBetweenDataPoints;

                // An offset under one step drops the newest sample and starts one step further
                // left.
                if (startOffset < 1.0)
                {
                    endIndex--;
                    rt -= pixelsBetweenDataPoints;
                }

                // The newest sample to draw would already lie left of the canvas, so nothing would
                // be visible.
                if (rt < 0)
                {
                    return;
                }

                for (var i = endIndex; i >= startIndex; i--)
                {
                    // Indices may run past the buffer length; the modulo wraps them back into the
                    // ring buffer.
                    var p = currentDataPoints[i % currentDataPointsLength];

                    // Zero or negative values count as no reading and are skipped, but x still
                    // moves one step, so later points keep their time position.
                    if (p > 0)
                    {
                        var y = canvasSize.Height - scaleFunc(p);

                        canvas.DrawPoint(rt, y, paint);
                    }

                    rt -= pixelsBetweenDataPoints;
                }
            }
        }

        /// <summary>
        /// Same walk as the scaleFunc overload, but heights come from a linear map of
        /// minYValue..maxYValue onto the canvas height.
        /// </summary>
        protected void DrawFloatData_Dots(SKCanvas canvas, Color color, SKSizeI canvasSize,
            float minYValue, float maxYValue, int minTimeBetweenEntriesInMS, FloatDataModel floatData)
        {
            using (var path = new SKPath())
            using (var paint = new SKPaint
            {
                Color = color.ToSKColor(),
                StrokeWidth = 5f,
                StrokeCap = SKStrokeCap.Round,
                Style = SKPaintStyle.StrokeAndFill,
                IsAntialias = true
            })
            {
                var currentDataPoints = floatData.RawData;
                var currentDataPointsLength = floatData.RawDataLength;

                floatData.CalcRanges(_renderTime, out var startIndex, out var endIndex, out var startOffset);

                var pixelsBetweenDataPoints = canvasSize.Width /
                                              (floatData.TimeInSeconds * 1000 / floatData.ResolutionInMs);
                // Pixels per value unit: a 900-pixel canvas over 50..500 gives 2, so a value of
                // 200 lands at y = 900 - 150*2 = 600.
                var valueFactor = canvasSize.Height / (double) (maxYValue - minYValue);

                var rt = canvasSize.Width - startOffset * pixelsBetweenDataPoints;
                if (startOffset < 1.0)
                {
                    endIndex--;
                    rt -= pixelsBetweenDataPoints;
                }

                if (rt < 0)
                {
                    return;
                }

                for (var i = endIndex; i >= startIndex; i--)
                {
                    var p = currentDataPoints[i % currentDataPointsLength];

                    if (p > 0)
                    {
                        var y = canvasSize.Height - (float) ((p - minYValue) * valueFactor);

                        canvas.DrawPoint(rt, y, paint);
                    }

                    rt -= pixelsBetweenDataPoints;
                }
            }
        }

        /// <summary>
        /// Draws the series as one stroked path with rounded corners. It joins neighbouring
        /// positive samples and breaks the line where readings are missing for longer than
        /// minTimeBetweenEntriesInMS.
        /// </summary>
        protected void DrawFloatData(SKCanvas canvas, Color color, SKSizeI canvasSize,
            float minYValue, float maxYValue, int minTimeBetweenEntriesInMS, FloatDataModel floatData)
        {
            using (var path = new SKPath())
            using (var paint = new SKPaint
            {
                Color = color.ToSKColor(),
                StrokeWidth = 3,
                Style = SKPaintStyle.Stroke,
                IsAntialias = true,
                PathEffect = SKPathEffect.CreateCorner(20)
            })
            {
                var currentDataPoints = floatData.RawData;
                var currentDataPointsLength = floatData.RawDataLength;

                floatData.CalcRanges(_renderTime, out var startIndex, out var endIndex, out var startOffset);

                var pixelsBetweenDataPoints =
                    canvasSize.Width / (floatData.TimeInSeconds * 1000 / floatData.ResolutionInMs);
                var valueFactor = canvasSize.Height / (double) (maxYValue - minYValue);

                var rt = canvasSize.Width - startOffset * pixelsBetweenDataPoints;
                if (startOffset < 1.0)
                {
                    endIndex--;
                    rt -= pixelsBetweenDataPoints;
                }

                if (rt < 0)
                {
                    return;
                }

                var prevRt = rt;
                // Largest x distance between two drawn samples that still gets joined. At 2 pixels
                // per sample, 800 ms and 20 ms resolution it is 2 * 40 + 1 = 81 pixels.
                var connectThreshold = pixelsBetweenDataPoints * (minTimeBetweenEntriesInMS / (float) floatData.ResolutionInMs) + 1;
                // True only until the first positive sample, which therefore always opens a new
                // subpath.
                bool lastConnected = true;
                for (var i = endIndex; i >= startIndex; i--)
                {
                    var p = currentDataPoints[i % currentDataPointsLength];

                    if (p > 0)
                    {
                        var y = canvasSize.Height - (float) ((p - minYValue) * valueFactor);

                        // prevRt starts equal to rt, so the first point is never a gap; later, a
                        // distance above the threshold opens a new subpath instead of bridging it.
                        if (lastConnected || prevRt - rt > connectThreshold)
                        {
                            // Each subpath opens with a 1-pixel segment ending at the sample, so a
                            // lone sample between two gaps still leaves a visible stroke.
                            path.MoveTo(rt - 1, y);
                            path.LineTo(rt - 1, y); //stupid workaround for skia
                            lastConnected = false;
                        }

                        path.LineTo(rt, y);

                        prevRt = rt;
                    }

                    rt -= pixelsBetweenDataPoints;
                }

                // With no positive samples in range the path stays empty and nothing is drawn.
                if (!path.IsEmpty)
                {
                    canvas.DrawPath(path, paint);
                }
            }
        }

        /// <summary>
        /// Same as the linear DrawFloatData, with scaleFunc supplying the height above the bottom
        /// edge.
        /// </summary>
        protected void DrawFloatData(SKCanvas canvas, Color color, SKSizeI canvasSize,
            int minTimeBetweenEntriesInMS, FloatDataModel floatData,
            Func<float, float> scaleFunc)
        {
            using (var path = new SKPath())
            using (var paint = new SKPaint
            {
                Color = color.ToSKColor(),
                StrokeWidth = 3,
                Style = SKPaintStyle.Stroke,
                IsAntialias = true,
                PathEffect = SKPathEffect.CreateCorner(20)
            })
            {
                var currentDataPoints = floatData.RawData;
                var currentDataPointsLength = floatData.RawDataLength;

                floatData.CalcRanges(_renderTime, out var startIndex, out var endIndex, out var startOffset);

                var pixelsBetweenDataPoints =
                    canvasSize.Width / (floatData.TimeInSeconds * 1000 / floatData.ResolutionInMs);
                var rt = canvasSize.Width - startOffset * pixelsBetweenDataPoints;
                if (startOffset < 1.0)
                {
                    endIndex--;
                    rt -= pixelsBetweenDataPoints;
                }

                if (rt < 0)
                {
                    return;
                }

                var prevRt = rt;
                var connectThreshold = pixelsBetweenDataPoints * (minTimeBetweenEntriesInMS / (float) floatData.ResolutionInMs) + 1;
                bool lastConnected = true;
                for (var i = endIndex; i >= startIndex; i--)
                {
                    var p = currentDataPoints[i % currentDataPointsLength];

                    if (p > 0)
                    {
                        var y = canvasSize.Height - scaleFunc(p);

                        if (lastConnected || prevRt - rt > connectThreshold)
                        {
                            path.MoveTo(rt - 1, y);
                            path.LineTo(rt - 1, y); //stupid workaround for skia
                            lastConnected = false;
                        }

                        path.LineTo(rt, y);

                        prevRt = rt;
                    }

                    rt -= pixelsBetweenDataPoints;
                }

                if (!path.IsEmpty)
                {
                    canvas.DrawPath(path, paint);
                }
            }
        }

        /// <summary>
        /// Fills the horizontal band between min and max in chart units, and writes the label
        /// right-aligned just under the band's top edge.
        /// </summary>
        protected void fillBanner(SKCanvas canvas, SKSizeI canvasSize, int minYValue, int maxYValue, double max,
            double min, Color color, string text)
        {
            var valueFactor = canvasSize.Height / (double) (maxYValue - minYValue);

            //bg
            using (var paint = new SKPaint
            {
                Color = color.ToSKColor(),
                Style = SKPaintStyle.Fill
            })
            {
                // DrawRect takes x, y, width and height. With a 900-pixel canvas over 50..500 and
                // a band of 180..310, the top is 900 - 260*2 = 380 and the height is 130*2 = 260.
                canvas.DrawRect(0, (float) (canvasSize.Height - (max - minYValue) * valueFactor),
                    canvasSize.Width, (float) ((max - min) * valueFactor), paint);
            }

            //text
            using (var paint = new SKPaint
            {
                Color = Color.Black.ToSKColor(),
                TextAlign = SKTextAlign.Right,
                TextSize = (float) (10 * _pixelFactor)
            })
            {
                // The baseline is the band top plus one text height, so the label sits inside the
                // band, 10 pixels from the right edge.
                canvas.DrawText(text,
                    new SKPoint(canvasSize.Width - 10,
                        (float) (canvasSize.Height - (max - minYValue) * valueFactor) + paint.TextSize), paint);
            }
        }
    }
}
