/*
 * Holds settable Pitch and Confidence values plus a float array named Fundamentals.
 */
namespace VoiceTools.Core.Services.AudioFunctions
{
    class MultiYinResult
    {
        public double Pitch { get; set; }
        public double Confidence { get; set; }

        public float[] Fundamentals { get; set; }
    }
}
