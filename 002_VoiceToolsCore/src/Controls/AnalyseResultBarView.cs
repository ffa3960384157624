/*
 * Draws the pitch spread held in AnalyseData as two stacked bands with SkiaSharp: the outer 95%
 * band in dark gray and the inner 80% band in gray over it, on a fixed 50–350 Hz scale. When the
 * surface is wider than tall the bands run left to right. Otherwise they run bottom to top, with
 * an optional 8-pixel strip on the left marking the female and male ranges. Setting AnalyseData
 * invalidates the surface, which drives a repaint through OnPaintSurface.
 */
using VoiceTools.Core.Models;
using VoiceTools.Core.Services.Interfaces;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace VoiceTools.Core.Controls
{
    public class AnalyseResultBarView : SKCanvasView
    {
        ISettingsService _settings = Ioc.Resolve<ISettingsService>();

        public static readonly BindableProperty AnalyseDataProperty = BindableProperty.Create(nameof(AnalyseData), typeof(AnalyseData), typeof(VoiceTools.Core.Controls.ChartBaseView), propertyChanged: AnalyseDataChanged);
        public AnalyseData AnalyseData
        {
            get { return (AnalyseData)GetValue(AnalyseDataProperty); }
            set { SetValue(AnalyseDataProperty, value); }
        }
        /// <summary>
        /// Runs whenever the bound AnalyseData changes and asks for a repaint, so the bars follow
        /// new analysis results.
        /// </summary>
        public static void AnalyseDataChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SKCanvasView)bindable).InvalidateSurface();
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);
            var data = AnalyseData;
            var canvas = e.Surface.Canvas;
            var size = e.Info.Size;
            // Nothing is drawn unless all four band limits are present. These returns come before
            // canvas.Clear, so the surface is not cleared in that case.
            if (data == null)
                return;
            if (!data.Pitch_Low95.HasValue)
                return;
            if (!data.Pitch_High95.HasValue)
                return;
            if (!data.Pitch_Low80.HasValue)
                return;
            if (!data.Pitch_High80.HasValue)
                return;

            // Fixed display scale in Hz. Pitches outside it map beyond the canvas edges. For
            // example, 200 Hz normalises to (200-50)/300 = 0.5, which is the middle.
            double minValue = 50;
            double maxValue = 350;

            using (SKPaint mainpaint = new SKPaint { Style = SKPaintStyle.Fill, Color = Color.DarkGray.ToSKColor() })
            using (SKPaint paint = new SKPaint { Color = Color.Gray.ToSKColor(), Style = SKPaintStyle.Fill })
            {
                canvas.Clear();

                if (size.Width > size.Height)
                {
                    // Horizontal case: each limit becomes a 0–1 fraction of the width, and each
                    // band's width is the gap between its high and low fractions.
                    var low95 = (data.Pitch_Low95.Value - minValue) / (maxValue - minValue);
                    var high95 = (data.Pitch_High95.Value - minValue) / (maxValue - minValue);
                    var low80 = (data.Pitch_Low80.Value - minValue) / (maxValue - minValue);
                    var high80 = (data.Pitch_High80.Value - minValue) / (maxValue - minValue);

                    canvas.DrawRect((float)(low95 * size.Width), 0, (float)(high95 * size.Width - low95 * size.Width), size.Height, mainpaint);
                    canvas.DrawRect((float)(low80 * size.Width), 0, (float)(high80 * size.Width - low80 * size.Width), size.Height, paint);
                }
                else
                {
                    // Vertical case: the rectangle starts at the low pitch's Y and has a negative
                    // height up to the high pitch's Y. With a height of 300, a range of 110–230 Hz
                    // gives Y=240 and height -120.
                    canvas.DrawRect(0, CalcY(data.Pitch_Low95.Value, minValue, maxValue, size.Height), size.Width, CalcHeight(data.Pitch_High95.Value, data.Pitch_Low95.Value, minValue, maxValue, size.Height), mainpaint);
                    canvas.DrawRect(0, CalcY(data.Pitch_Low80.Value, minValue, maxValue, size.Height), size.Width, CalcHeight(data.Pitch_High80.Value, data.Pitch_Low80.Value, minValue, maxValue, size.Height), paint);

                    // The strip draws a full-height background first, then the 180–310 Hz female
                    // band and the 85–165 Hz male band on top. It reads these colours from
                    // application resources by key.
                    if (_settings.Pitch_ShowGenderRange)
                        using (var subpaint = new SKPaint { Style = SKPaintStyle.Fill })
                        {
                            subpaint.Color = ((Color)Application.Current.Resources["primary_dark"]).ToSKColor();
                            canvas.DrawRect(0, 0, 8, size.Height, subpaint);
                            subpaint.Color = ((Color)Application.Current.Resources["gender_female"]).ToSKColor();
                            canvas.DrawRect(0, CalcY(180, minValue, maxValue, size.Height), 8, CalcHeight(310, 180, minValue, maxValue, size.Height), subpaint);
                            subpaint.Color = ((Color)Application.Current.Resources["gender_male"]).ToSKColor();
                            canvas.DrawRect(0, CalcY(85, minValue, maxValue, size.Height), 8, CalcHeight(165, 85, minValue, maxValue, size.Height), subpaint);
                        }
                }
            }

        }

        /// <summary>
        /// Inverts the axis so higher pitch sits higher up. With a height of 300, 50 Hz maps to 300
        /// (bottom), 200 Hz to 150 and 350 Hz to 0 (top).
        /// </summary>
        private float CalcY(float pitch, double low, double high, int height)
        {
            return (float)((1 - (pitch - low) / (high - low)) * height);
        }
        /// <summary>
        /// Negative whenever pitch is above pitchBase, because higher pitches have smaller Y
        /// values.
        /// </summary>
        private float CalcHeight(float pitch, float pitchBase, double low, double high, int height)
        {
            return CalcY(pitch, low, high, height) - CalcY(pitchBase, low, high, height);
        }

    }
}
