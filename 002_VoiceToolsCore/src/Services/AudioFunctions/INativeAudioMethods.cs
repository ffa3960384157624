/*
 * Disposable audio maths: FFT transforms, peak interpolation, weighted copies, sums and offsets.
 * Init takes the window size, and the Android implementation builds its native FFT of that size
 * there.
 */
using System;

namespace VoiceTools.Core.Services.AudioFunctions
{
    public interface INativeAudioMethods : IDisposable
    {
        void Init(uint windowSize);
        void ComplexForward(float[] dataIn, float[] dataOut);
        void ComplexInverse(float[] dataIn, float[] dataOut);
        void CalculateMagnitudes(uint count, bool inDecibels, float[] dataFFT, float[] dataOut);
        float Max_Mag(float[] data, float pos);
        float Quadratic_Peak_Pos(float[] data, uint pos);
        float Quadratic_Peak_Mag(float[] data, float pos);
        void Weighted_Copy(float[] dataIn, float[] weight, float[] dataOut);
        float Sum(float[] data, uint length);
        void Add(float[] data, float value);
    }
}
