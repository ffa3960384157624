/*
 * Computes forward and inverse complex FFTs and FFT magnitudes by passing pinned managed arrays to
 * functions in the native ooura library. The constructor sets the window size and allocates
 * scratch buffers. Each transform call pins those shared buffers together with the caller's arrays
 * and passes the raw pointers to the native entry point. Magnitude calls pin only the caller's
 * arrays.
 */
using System;
using System.Runtime.InteropServices;
using VoiceTools.Core.Services.AudioFunctions;

namespace VoiceTools.Droid.Services
{
    public unsafe class FFTOouraNative : IFFT, IDisposable
    {
        /// <summary>
        /// Set once by the constructor and passed as the first argument to every native call.
        /// </summary>
        private int _windowSize;

        private float[] _tempData;

        /// <summary>
        /// Integer and float work arrays of window/2+1 entries each, e.g. 257 for a 512 window,
        /// reused by every transform call on this instance.
        /// </summary>
        private int[] _tempIP;
        private float[] _tempW;

        [DllImport("ooura", EntryPoint = "ooura_complexinverse", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ooura_complexinverse(int windowsize, float* datain, float* dataout, float* temp, int* ip, float* w);

        [DllImport("ooura", EntryPoint = "ooura_complexforward", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ooura_complexforward(int windowsize, float* datain, float* dataout, float* temp, int* ip, float* w);

        [DllImport("ooura", EntryPoint = "calculate_magnitudes", CallingConvention = CallingConvention.Cdecl)]
        private static extern void calculate_magnitudes(int windowsize, int count, int decibels, float* datain, float* dataout);

        [DllImport("ooura", EntryPoint = "calculate_magnitude", CallingConvention = CallingConvention.Cdecl)]
        private static extern float calculate_magnitude(int windowsize, int bucket, int decibels, float* datain);

        public void CalculateMagnitudes(uint count, bool decibels, float[] dataFFT, float[] dataFFTMagnitudes)
        {
            // Taking element 0 to pin means an empty array throws IndexOutOfRangeException before
            // the native call; the bool is sent as 1 or 0.
            fixed (float *ptrdataFFT = &dataFFT[0], ptrdataFFTMagnitudes= &dataFFTMagnitudes[0])
            {
                calculate_magnitudes(_windowSize, (int)count, decibels?1:0, ptrdataFFT, ptrdataFFTMagnitudes);
            }
        }

        public float CalculateMagnitude(int bucket, bool decibels, float[] dataFFT)
        {
            fixed (float* ptrdataFFT = &dataFFT[0])
            {
                return calculate_magnitude(_windowSize, bucket, decibels ? 1 : 0, ptrdataFFT);
            }
        }

        public FFTOouraNative(uint winSize)
        {
            _windowSize=(int)winSize;
            _tempData = new float[winSize];
            _tempIP = new int[_windowSize / 2 + 1];
            _tempW = new float[_windowSize / 2 + 1];
        }
        public void ComplexForward(float[] data, float[] dataFFT)
        {
            // The arrays stay pinned only inside these fixed blocks, so the native side must not
            // keep the pointers after it returns.
            fixed (float* ptrdatain = &data[0], ptrTempData = &_tempData[0], ptrfftdata = &dataFFT[0], ptrtempW=&_tempW[0])
            {
                fixed (int* ptrtempIP = &_tempIP[0])
                {
                    ooura_complexforward(_windowSize, ptrdatain, ptrfftdata, ptrTempData, ptrtempIP, ptrtempW);
                }
            }
        }

        public void ComplexInverse(float[] data, float[] dataFFT)
        {
            fixed (float* ptrdatain = &data[0], ptrTempData = &_tempData[0], ptrfftdata = &dataFFT[0], ptrtempW = &_tempW[0])
            {
                fixed (int* ptrtempIP = &_tempIP[0])
                {
                    ooura_complexinverse(_windowSize, ptrdatain, ptrfftdata, ptrTempData, ptrtempIP, ptrtempW);
                }
            }
        }

        /// <summary>
        /// Holds no native handle, since all buffers are managed arrays.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
