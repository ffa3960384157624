/*
 * Pairs the chosen pitch with a map from each candidate frequency to its probability.
 */
using System.Collections.Generic;

namespace VoiceTools.Core.Services.AudioFunctions
{
    public class ProbabilisticPitchResult
    {
        public double Pitch { get; set; }
        public Dictionary<float,float> Probabilities { get; set; }
    }
}
