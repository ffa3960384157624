/*
 * Carries one pitch estimate and its confidence; a new instance leaves both at zero.
 */
namespace VoiceTools.Core.Services.AudioFunctions
{
    public class PitchResult
    {
        public double Pitch { get; set; }
        public double Confidence { get; set; }
    }
}
