using VoiceTools.Core.Services.AudioFunctions;

[assembly: Xamarin.Forms.Dependency(typeof(VoiceTools.Droid.Services.NativeAudioMethods))]

namespace VoiceTools.Droid.Services
{
    /// <summary>
    /// The audio methods on Android, with the native FFT.
    /// </summary>
    public class NativeAudioMethods : NativeAudioMethodsBase
    {
        public override void Init(uint windowSize)
        {
            Init(windowSize, new FFTOouraNative(windowSize));
        }
    }
}
