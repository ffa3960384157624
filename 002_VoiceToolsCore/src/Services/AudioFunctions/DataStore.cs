/*
 * Bare holder for a sample array and its FFT and squared arrays.
 */
namespace VoiceTools.Core.Services.AudioFunctions
{
    public class DataStore
    {
        public float[] Data;
        public float[] Data_FFT;
        public float[] Data_Squared;
    }
}
