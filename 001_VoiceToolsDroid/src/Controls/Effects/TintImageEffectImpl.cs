using Android.Widget;
using System;
using System.Linq;
using VoiceTools.Core.Controls.Effects;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ResolutionGroupName(TintImageEffect.GROUP_NAME)]
[assembly: Xamarin.Forms.ExportEffect(typeof(VoiceTools.Droid.Controls.Effects.TintImageEffectImpl), nameof(TintImageEffect))]

namespace VoiceTools.Droid.Controls.Effects
{
    // Only add to an ImageButton - Xamarin Forms doesn't let the TextColor property work on an ImageButton - always black?!
    public class TintImageEffectImpl : PlatformEffect
    {
        protected override void OnAttached()
        {
            try
            {
                // Only the first TintImageEffect on the element is used.
                var effect = (TintImageEffect)Element.Effects.FirstOrDefault(e => e is TintImageEffect);
                // Controls that are not ImageViews are left untinted.
                if (effect == null || !(Control is ImageView imageView))
                    return;

                // SrcIn keeps the image's transparency and replaces its visible pixels with the
                // tint colour.
                var filter = new global::Android.Graphics.PorterDuffColorFilter(effect.TintColor.ToAndroid(), global::Android.Graphics.PorterDuff.Mode.SrcIn);
                imageView.SetColorFilter(filter);
            }
            catch (Exception)
            {
                // Not really fatal - the controls default colour will be used instead of our effect.
            }
        }

        protected override void OnDetached()
        {
        }
    }
}
