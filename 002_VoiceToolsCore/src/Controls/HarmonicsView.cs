/*
 * Shows the current harmonic snapshot as a dashed curve on a CPU canvas view. Repaints come from
 * two sources: changes to the bound HarmonicData, and a 20 ms timer started when RenderLoopEnabled
 * turns true. Each paint first calls Clear on the data store with a cutoff five seconds before
 * now. It then either prints a placeholder or renders the current snapshot into a cached bitmap,
 * which is copied onto the canvas.
 */
using System;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using VoiceTools.Core.Models;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Forms;
using Extensions = SkiaSharp.Views.Forms.Extensions;

namespace VoiceTools.Core.Controls
{
    public class HarmonicsView : SKCanvasView
    {
        public static readonly BindableProperty RenderLoopEnabledProperty =
            BindableProperty.Create(nameof(RenderLoopEnabled), typeof(bool), typeof(HarmonicsView), false, BindingMode.OneWay,
                propertyChanged: RenderLoopChanged);

        public static readonly BindableProperty HarmonicDataProperty =
            BindableProperty.Create(nameof(HarmonicData), typeof(HarmonicData), typeof(HarmonicsView), null, BindingMode.OneWay,
                propertyChanged: HarmonicDataChanged);

        /// <summary>
        /// Any new HarmonicData value triggers one repaint.
        /// </summary>
        public static void HarmonicDataChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (HarmonicsView) bindable;
            control.InvalidateSurface();
        }

        private SKBitmap _bitmap;
        protected IDataService _dataService;
        private bool _renderLoopEnabled;

        public HarmonicsView()
        {
        }

        public bool RenderLoopEnabled
        {
            get => (bool) GetValue(RenderLoopEnabledProperty);
            set => SetValue(RenderLoopEnabledProperty, value);
        }

        /// <summary>
        /// The timer callback's return value decides whether it runs again, so after the property
        /// turns false the timer stops at its next tick.
        /// </summary>
        public static void RenderLoopChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var value = (bool) newValue;
            var control = (HarmonicsView) bindable;
            control._renderLoopEnabled = value;
            if (value)
            {
                Device.StartTimer(TimeSpan.FromMilliseconds(20), () =>
                {
                    control.InvalidateSurface();
                    return control._renderLoopEnabled;
                });
            }
        }

        public HarmonicData HarmonicData
        {
            get => (HarmonicData) GetValue(HarmonicDataProperty);
            set => SetValue(HarmonicDataProperty, value);
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);
            var surface = e.Surface;
            var canvas = surface.Canvas;
            var canvasSize = e.Info.Size;

            var dataStore = HarmonicData;

            // Called on every paint, before HasData is checked, so the check sees the store after
            // the cutoff.
            dataStore?.Clear(DateTime.UtcNow.AddSeconds(-5));

            if (dataStore == null || !dataStore.HasData)
            {
                // Dropping the bitmap forces a fresh one once data returns.
                _bitmap = null;
                canvas.Clear(BackgroundColor.ToSKColor());

                using (var paint = new SKPaint
                {
                    Color = Color.Black.ToSKColor(),
                    TextAlign = SKTextAlign.Center,
                    TextSize = 18.0f
                })
                {
                    canvas.DrawText("...", canvasSize.Width / 2,
                        canvasSize.Height / 2, paint);
                }

                return;
            }

            var snapShotHarmonic = dataStore.Current;

            // The bitmap is reused while the canvas size is unchanged; when the size changes, the
            // old one is disposed and a new one is created.
            if (_bitmap == null ||
                _bitmap.Height != canvasSize.Height ||
                _bitmap.Width != canvasSize.Width)
            {
                _bitmap?.Dispose();
                _bitmap = new SKBitmap(canvasSize.Width, canvasSize.Height, SKColorType.Rgba8888, SKAlphaType.Premul);
            }


            // The surface draws straight into the bitmap's pixel memory, so drawing here fills
            // _bitmap, which is then copied onto the view canvas.
            using (var bitmapSurface = SKSurface.Create(_bitmap.Info, _bitmap.GetPixels(), _bitmap.RowBytes))
            using (var cCanvas = bitmapSurface.Canvas)
            {
                cCanvas.Clear(BackgroundColor.ToSKColor());

                DrawFloatData(cCanvas, canvasSize, snapShotHarmonic.RawData);
            }

            canvas.DrawBitmap(_bitmap, 0, 0);
        }

        /// <summary>
        /// Draws the values as a smooth curve spread evenly over the width. Height is the value
        /// times three quarters of the canvas, measured up from the bottom: on a 400-pixel canvas,
        /// 0.5 gives y = 400 - 150 = 250. data needs at least one element, because data[0] is read
        /// unconditionally.
        /// </summary>
        protected void DrawFloatData(SKCanvas canvas, SKSizeI canvasSize, float[] data)
        {
            using (var dash = SKPathEffect.CreateDash(new float[] {1, 1}, 0))
            using (var corner = SKPathEffect.CreateCorner(20))
            using (var pathEffect = SKPathEffect.CreateSum(dash, corner))
            using (var path = new SKPath())
            using (var paint = new SKPaint
            {
                Color = Color.Black.ToSKColor(),
                StrokeWidth = 1,
                Style = SKPaintStyle.Stroke,
                IsAntialias = true,
                PathEffect = pathEffect
            })
            {
                var pixelsBetweenDataPoints = (float) canvasSize.Width / data.Length;
                var adjustedHeight = canvasSize.Height * .75f;

                path.MoveTo(0, canvasSize.Height - data[0] * adjustedHeight);
                // Values are taken in pairs: the even index is the control point and the odd index
                // the end point of each quadratic segment, so with 5 values the curve ends at
                // index 3.
                for (var i = 1; i < data.Length; i += 2)
                {
                    path.QuadTo((i - 1) * pixelsBetweenDataPoints, canvasSize.Height - data[i - 1] * adjustedHeight,
                        i * pixelsBetweenDataPoints, canvasSize.Height - data[i] * adjustedHeight);
                }
                canvas.DrawPath(path, paint);
            }
        }

        void DrawBar(string text, int position, int count, double size, SKCanvas canvas, SKSizeI canvasSize)
        {
        }
    }
}
