/*
 * Declares an internal Resample class with only an empty constructor.
 */
namespace VoiceTools.Core.Services.AudioFunctions.Resampling
{
    internal class Resample
    {
        public Resample()
        {

        }
    }
}
