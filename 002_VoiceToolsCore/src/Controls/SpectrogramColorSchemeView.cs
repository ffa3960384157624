/*
 * Draws a horizontal strip showing the selected spectrogram color scheme from left to right.
 * Setting ColorScheme invalidates the surface; OnPaintSurface then picks the matching color table
 * from SpectrogramView, fills a bitmap of the surface size through an unsafe pointer and draws it
 * at the origin. Every row repeats the same colors, so only the column decides a pixel's color.
 */
using System;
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
	/// Bar showing the colors of the spectrogram color scheme.
	/// </summary>
	public class SpectrogramColorSchemeView : SKCanvasView
	{
		/// <summary>
		/// ColorScheme property.
		/// </summary>
		public static readonly BindableProperty ColorSchemeProperty = BindableProperty.Create(nameof(ColorScheme), typeof(SpectrogramColorSchemeEnum), typeof(SpectrogramColorSchemeView), null, BindingMode.OneWay, null, propertyChanged: ColorSchemeChanged);

		public SpectrogramColorSchemeEnum ColorScheme
		{
			get
			{
				return (SpectrogramColorSchemeEnum)GetValue(ColorSchemeProperty);
			}
			set
			{
				SetValue(ColorSchemeProperty, value);
			}
		}

		/// <summary>
		/// Color scheme changed; redraw.
		/// </summary>
		public static void ColorSchemeChanged(BindableObject bindable, object oldValue, object newValue)
		{
			SpectrogramColorSchemeView view = (SpectrogramColorSchemeView)bindable;
			view.InvalidateSurface();
		}

		/// <summary>
		/// Paint the color scheme surface.
		/// </summary>
		/// <param name="e">Arguments.</param>
		protected override unsafe void OnPaintSurface(SKPaintSurfaceEventArgs e)
		{
			base.OnPaintSurface(e);

			SKCanvas canvas = e.Surface.Canvas;

			SKSizeI size = e.Info.Size;

			// Draw color scheme.
			int[] cols = COLORS_VIRIDIS;
			// Any scheme without a case keeps the Viridis table set above.
			switch (ColorScheme)
			{
				case SpectrogramColorSchemeEnum.Viridis:
					cols = COLORS_VIRIDIS;
					break;
				case SpectrogramColorSchemeEnum.Lopora:
					cols = COLORS_LOPORA;
					break;
				case SpectrogramColorSchemeEnum.Turbo:
					cols = COLORS_TURBO;
					break;
				case SpectrogramColorSchemeEnum.Plasma:
					cols = COLORS_PLASMA;
					break;
				case SpectrogramColorSchemeEnum.Magma:
					cols = COLORS_MAGMA;
					break;
				case SpectrogramColorSchemeEnum.Inferno:
					cols = COLORS_INFERNO;
					break;
			}
			// The bitmap is sized to the paint surface, so a new one is built on each paint and
			// disposed afterwards.
			using (SKBitmap scheme = new SKBitmap(size.Width, size.Height, SKColorType.Rgba8888, SKAlphaType.Premul))
			{
				scheme.IsVolatile = true;
				IntPtr schemeLock = scheme.GetPixels();
				int* schemePtrBase = (int*)(schemeLock.ToPointer());

				// Fill in color scheme.
				for (int j = 0; j < scheme.Height; j++)
				{
					for (int s = 0; s < scheme.Width; s++)
					{
						// The index is the column's fraction of the width scaled by 255 and
						// truncated, so it stays between 0 and 254; for width 512, column 256
						// gives 127.5, so index 127.
						schemePtrBase[j * scheme.Width + s] = cols[(int)(((double)s / size.Width) * 255)];
					}
				}
				
				canvas.DrawBitmap(scheme, 0, 0);
			}
		}
	}
}
