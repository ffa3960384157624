/*
 * Turns one complex predictor root into a formant frequency and bandwidth for a given sample rate.
 */
using System;
using System.Numerics;

namespace VoiceTools.Core.Services.AudioFunctions.Formant
{
    public struct FormantData
    {
        public double frequency;
        public double bandwidth;
        public Complex root;

        /// <summary>
        /// Frequency is |phase|·fs/2π, so phase π/4 at 16000 Hz gives 2000 Hz. Bandwidth is
        /// −ln|root|·fs/π, which is zero for a root on the unit circle.
        /// </summary>
        public static FormantData Calculate(Complex root, double sampleRate)
        {
            return new FormantData
            {
                root = root,
                frequency = Math.Abs(root.Phase) * sampleRate / (2 * Math.PI),
                bandwidth = -Math.Log(root.Magnitude) * sampleRate / Math.PI,
            };
        }
    }
}
