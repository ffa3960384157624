/*
 * Base for window shapes: a subclass gives the weight of each index through CalcValue. The apply
 * method multiplies samples in place, and GetWindow returns the weights as a new array that
 * callers can reuse for any window of that length.
 */
using System;

namespace VoiceTools.Core.Services.WindowFunctions
{
    public abstract class WindowFunction
    {

        /// <summary>
        /// length
        /// </summary>
        protected int length;
        /// <summary>
        /// TWO_PI
        /// </summary>
        protected static float TWO_PI = (float)Math.PI * 2;

        protected abstract float CalcValue(int length, int index);

        /// <summary>
        /// Apply the window to the sample data
        /// </summary>
        public void apply(float[] samples)
        {
            // The length field is only stored here and is not used by either loop.
            length = samples.Length;
            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] *= CalcValue(samples.Length, i);
            }
        }

        public float[] GetWindow(int length)
        {
            var window = new float[length];
            for (int i = 0; i < length; i++)
            {
                // Each weight is computed from the given length, not from the length field.
                window[i] = 1f * CalcValue(length, i);
            }
            return window;
        }
    }
}
