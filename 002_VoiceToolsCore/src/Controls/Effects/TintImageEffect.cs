using Xamarin.Forms;

namespace VoiceTools.Core.Controls.Effects
{
    /// <summary>
    /// Tints an image with TintColor; each platform exports the effect under this name.
    /// </summary>
    public class TintImageEffect : RoutingEffect
    {
        public const string GROUP_NAME = "VoiceTools";

        public TintImageEffect() : base(GROUP_NAME + "." + nameof(TintImageEffect))
        {
        }

        public Color TintColor { get; set; }
    }
}
