/*
 * Supplies Hann weights 0.5·(1 − cos(2πi/(N − 1))); for N = 5 they are 0, 0.5, 1, 0.5, 0.
 */
using System;

namespace VoiceTools.Core.Services.WindowFunctions
{
    public class HannWindow : WindowFunction
    {

        protected override float CalcValue(int length, int index)
        {
            return 0.5f * (1f - (float)Math.Cos(TWO_PI * index / (length - 1f)));
        }
    }
}
