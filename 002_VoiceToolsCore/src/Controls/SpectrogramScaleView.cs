using Xamarin.Forms;
using SkiaSharp.Views.Forms;
using Xamarin.Forms.Xaml;
using VoiceTools.Core.Views;
using SkiaSharp;
using VoiceTools;
using static VoiceTools.Core.Controls.SpectrogramView;

namespace VoiceTools.Core.Controls
{
	/// <summary>
	/// Label for showing the axis on the spectrogram.
	/// </summary>
	public class SpectrogramScaleView : SKCanvasView
	{
		/// <summary>
		/// Spectrogram scale property.
		/// </summary>
		public static readonly BindableProperty SpectrogramScaleProperty = BindableProperty.Create(nameof(SpectrogramScale), typeof(SpectrogramScaleEnum), typeof(SpectrogramScaleView), null, BindingMode.OneWay, null, propertyChanged: SpectrogramScaleChanged);
		/// <summary>
		/// Maximum frequency.
		/// </summary>
		public const int MAXFREQ = 4000;

		/// <summary>
		/// The spectrogram scale.
		/// </summary>
		public SpectrogramScaleEnum SpectrogramScale
		{
			get
			{
				return (SpectrogramScaleEnum)GetValue(SpectrogramScaleProperty);
			}
			set
			{
				SetValue(SpectrogramScaleProperty, value);
			}
		}

		/// <summary>
		/// Scale changed; redraw.
		/// </summary>
		/// <param name="bindable">Bindable.</param>
		/// <param name="oldValue">Old value.</param>
		/// <param name="newValue">New value.</param>
		public static void SpectrogramScaleChanged(BindableObject bindable, object oldValue, object newValue)
		{
			SpectrogramScaleView view = (SpectrogramScaleView)bindable;
			view.InvalidateSurface();
		}

		/// <summary>
		/// Paint the label surface.
		/// </summary>
		/// <param name="e">Arguments.</param>
		protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
		{
			base.OnPaintSurface(e);

			SKCanvas canvas = e.Surface.Canvas;

			SKSizeI size = e.Info.Size;

			SKPaint textPaint = new SKPaint()
			{
				TextSize = 10,
				TextAlign = SKTextAlign.Right,
				Color = Color.White.ToSKColor()
			};

			using (textPaint)
			{
				// Paints for gridlines.
				SKPaint paint500 = new SKPaint()
				{
					StrokeWidth = 1,
					Color = Color.Black.ToSKColor()
				};

				using (paint500)
				{
					SKPaint paint1000 = new SKPaint()
					{
						StrokeWidth = 2,
						Color = Color.Black.ToSKColor()
					};

					using (paint1000)
					{
						// Spectrogram scale.
						SpectrogramScaleEnum spectrogramScale = SpectrogramScale;

						double maxFilter = SpectrogramView.GetValue(MAXFREQ, spectrogramScale);

						// Vertical lines at 100Hz intervals.
						for (int i = 100; i < MAXFREQ; i += 100)
						{
							double v = SpectrogramView.GetValue(i, spectrogramScale);
							float x = (float)(v / maxFilter * size.Width);
							canvas.DrawLine(x, (float)(size.Height * 0.25), x, (float)(size.Height * 0.75), paint500);
						}

						// Vertical lines at 500Hz intervals.
						for (int i = 500; i < MAXFREQ; i += 500)
						{
							double v = SpectrogramView.GetValue(i, spectrogramScale);
							float x = (float)(v / maxFilter * size.Width);
							canvas.DrawLine(x, 0, x, size.Height, paint1000);
						}

						// Edge lines and horizontal center line.
						canvas.DrawLine(0, 0, 0, size.Height, paint1000);
						canvas.DrawLine(size.Width - 1.5f, 0, size.Width - 1.5f, size.Height, paint1000);
						canvas.DrawLine(0, size.Height / 2f, size.Width, size.Height / 2f, paint500);
					}
				}
			}
		}
	}
}
