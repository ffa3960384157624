/*
 * An abstract view whose subclasses draw themselves through Render, given an ICanvas and a size.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace VoiceTools.Core.Controls
{
    [Preserve(AllMembers = true)]
    public abstract class CanvasView : View
    {
        public abstract void Render(ICanvas canvas, System.Drawing.Size size);
    }
}
