/*
 * Packs the first four formant frequencies into the nullable fields F1 to F4.
 */
namespace VoiceTools.Core.Services.AudioFunctions.Formant
{
    public struct FormantResult
    {
        public double? F1;
        public double? F2;
        public double? F3;
        public double? F4;

        /// <summary>
        /// A slot becomes null when the array is too short or the frequency is not strictly between
        /// 0 and 10000 Hz. Default entries left by the formant search have frequency 0, so they map
        /// to null.
        /// </summary>
        public static FormantResult Calculate(FormantData[] data)
        {
            FormantResult result = new FormantResult();
            result.F1 = data.Length > 0 && data[0].frequency > 0 && data[0].frequency < 10000 ? data[0].frequency : null;
            result.F2 = data.Length > 1 && data[1].frequency > 0 && data[1].frequency < 10000 ? data[1].frequency : null;
            result.F3 = data.Length > 2 && data[2].frequency > 0 && data[2].frequency < 10000 ? data[2].frequency : null;
            result.F4 = data.Length > 3 && data[3].frequency > 0 && data[3].frequency < 10000 ? data[3].frequency : null;
            return result;
        }
    }
}
