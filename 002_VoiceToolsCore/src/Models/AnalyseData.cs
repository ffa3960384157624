using System.Linq;

namespace VoiceTools.Core.Models
{
    public class AnalyseData
    {
        /// <summary>
        /// Gets or sets the sound from a PCM passage
        /// </summary>
        public short[] AudioData { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:VoiceTools.Core.Models.AnalyseData"/> class.
        /// </summary>
        public AnalyseData()
        {
        }

        // percentages
        public float? PercentMale { get; set; }

        public float? PercentFemale { get; set; }

        //hz
        public float? Pitch_Average { get; set; }
        public float? Pitch_Median { get; set; }

        public float? Pitch_High95 { get; set; }

        public float? Pitch_Low95 { get; set; }

        public float? Pitch_High80 { get; set; }

        public float? Pitch_Low80 { get; set; }

        //db
        public float? Volume_Average { get; set; }
        public float? Volume_Median { get; set; }

        public float? Volume_High95 { get; set; }
        public float? Volume_Low95 { get; set; }

        public float? Volume_Environment_Average { get; set; }
                
    }
}
