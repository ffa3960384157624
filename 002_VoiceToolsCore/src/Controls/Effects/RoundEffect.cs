using Xamarin.Forms;

namespace VoiceTools.Core.Controls.Effects
{
    /// <summary>
    /// Rounds the corners of a view where a platform exports the effect.
    /// </summary>
    public class RoundEffect : RoutingEffect
    {
        public RoundEffect() : base(TintImageEffect.GROUP_NAME + "." + nameof(RoundEffect))
        {
        }
    }
}
