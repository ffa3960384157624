namespace VoiceTools.Core.Services.AudioFunctions
{
    class Formants
    {
        public void ApplyPreEmpjasos(float[] data)
        {
        }
    }
}
