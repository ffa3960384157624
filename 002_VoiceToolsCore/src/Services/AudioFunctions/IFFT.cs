/*
 * Disposable FFT: forward and inverse complex transforms, plus magnitudes of count bins,
 * optionally in decibels.
 */
using System;

namespace VoiceTools.Core.Services.AudioFunctions
{
    public interface IFFT : IDisposable
    {
        void ComplexForward(float[] data, float[] dataFFT);
        void ComplexInverse(float[] data, float[] dataFFT);
        void CalculateMagnitudes(uint count, bool decibels, float[] dataFFT, float[] dataFFTMagnitudes);
    }
}
