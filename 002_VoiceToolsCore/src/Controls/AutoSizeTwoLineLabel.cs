/*
 * A label that steps its font size down by one point at a time until the text fits roughly within
 * two lines of its allocated box. It rechecks when Text changes and when the label is sized, never
 * goes below 8, and never raises FontSize again.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace VoiceTools.Core.Controls
{
    [Preserve(AllMembers = true)]
    public class AutoSizeTwoLineLabel : Label
    {
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Text))
                UpdateFontSize();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            this.UpdateFontSize();
        }

        void UpdateFontSize()
        {
            // Width is negative before the first layout pass, so there is nothing to fit yet.
            if (Width < 0)
                return;
            double fontSize = FontSize;
            try
            {
                while (fontSize > 8)
                {
                    using (var paint = new SkiaSharp.SKPaint { TextSize = (float)fontSize })
                    {
                        var bounds = new SkiaSharp.SKRect(0, 0, (float)Width, (float)Height + 200);
                        // The appended "y" makes the measured height include a descender.
                        paint.MeasureText(Text + "y", ref bounds);

                        // Shrinks while the text is wider than the label and two lines plus line
                        // spacing are taller than it, or while the text is wider than two label
                        // widths.
                        if ((bounds.Width > Width && bounds.Height * 2 + paint.FontSpacing > Height) || bounds.Width > Width * 2)
                            fontSize--;
                        else
                            break;
                    }
                }
            }
            catch
            {
            }
            // FontSize is written only when it got smaller. Setting it does not re-enter this
            // method, because OnPropertyChanged reacts only to Text. InvalidateMeasure makes the
            // layout account for the new size.
            if (fontSize < FontSize)
            {
                FontSize = fontSize;
                InvalidateMeasure();
            }
        }
    }
}
