/*
 * Declares an assembly-internal class whose one public method takes a float array.
 */
namespace VoiceTools.Core.Services.AudioFunctions
{
    class Formants
    {
        public void ApplyPreEmphasis(float[] data)
        {
        }
    }
}
