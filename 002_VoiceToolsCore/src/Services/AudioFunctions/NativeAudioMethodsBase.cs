/*
 * Base for audio helper implementations. FFT calls go to an IFFT engine set by Init, and all
 * engine access is serialized through one lock. Before Init, or after Dispose, the engine is null
 * and the FFT methods silently do nothing, leaving the output buffers untouched. The remaining
 * methods are plain, overridable array math used by the pitch estimators: parabolic peak
 * refinement, minima, sums, element-wise products and in-place offsets.
 */
using System;

namespace VoiceTools.Core.Services.AudioFunctions
{
    public abstract class NativeAudioMethodsBase:INativeAudioMethods, IDisposable
    {
        /// <summary>
        /// Guards _fftEngine and _windowSize, so a Dispose cannot interleave with a transform in
        /// progress.
        /// </summary>
        private object _fftLock = new object();
        protected uint _windowSize;

        IFFT _fftEngine;

        public abstract void Init(uint windowSize);
        /// <summary>
        /// Subclasses implement the one-argument Init; this overload installs the engine that the
        /// FFT methods delegate to.
        /// </summary>
        public void Init(uint windowSize, IFFT fftEngine)
        {
            lock (_fftLock)
            {
                _windowSize = windowSize;
                _fftEngine = fftEngine;
            }
        }

        public virtual void ComplexForward(float[] dataIn, float[] dataOut)
        {
            lock (_fftLock)
            {
                _fftEngine?.ComplexForward(dataIn, dataOut);
            }
        }
        public virtual void ComplexInverse(float[] dataIn, float[] dataOut)
        {
            lock (_fftLock)
            {
                _fftEngine?.ComplexInverse(dataIn, dataOut);
            }
        }
        public virtual void CalculateMagnitudes(uint count, bool inDecibels, float[] dataFFT, float[] dataOut)
        {
            lock (_fftLock)
            {
                _fftEngine?.CalculateMagnitudes(count, inDecibels, dataFFT, dataOut);
            }
        }

        public virtual void Dispose()
        {
            lock (_fftLock)
            {
                _fftEngine?.Dispose();
                // Clearing the reference makes later FFT calls no-ops instead of using a disposed
                // engine.
                _fftEngine = null;
            }
        }

        public virtual float Max_Mag(float[] data, float pos)
        {
            // Truncates pos, so 3.7 compares data[3] and data[4].
            return Math.Max(data[(int)pos], data[(int)(pos + 1)]);
        }

        /// <summary>
        /// Refines a discrete extremum by fitting a parabola through pos-1, pos and pos+1. Edge
        /// positions come back unchanged.
        /// </summary>
        public virtual float Quadratic_Peak_Pos(float[] data, uint pos)
        {
            if (pos == 0 || pos == data.Length - 1)
                return pos;

            float a, b;
            uint xv = ((pos) < 1) ? (pos) : (pos - 1);
            uint xv_2 = (pos + 1 < (uint)data.Length) ? pos + 1 : pos;

            if (xv == pos)
                return data[pos] <= data[xv_2] ? pos : xv_2;

            if (xv_2 == pos)
                return data[pos] <= data[xv] ? pos : xv;

            a = data[xv];
            b = data[pos];

            var c = data[xv_2];

            // Vertex offset is (c-a)/(2(2b-c-a)). For example, a=0.5, b=0.1, c=0.3 gives -0.2/-1.2
            // ≈ 0.167, moving toward the lower neighbour. Flat or collinear points give d=0 and
            // keep pos.
            float d = 2.0f * (2.0f * b - c - a);
            if (d == 0)
                return pos;

            return pos + (c - a) / d;
        }

        public virtual float Quadratic_Peak_Mag(float[] data, float pos)
        {
            float a, b;

            // Rounds pos to the nearest index, with .5 rounding up: 10.17 gives 10 and 10.6 gives
            // 11.
            uint ix = (uint)(pos - 0.5) + 1;

            if (pos >= data.Length || pos < 0)
                return 0;

            if (ix == pos) return data[ix];

            a = data[ix - 1];
            float c = data[ix];
            b = data[ix + 1];
            // Interpolates the value at pos; with data 0.5, 0.1, 0.3 around index 10 and pos
            // 10.167, the result is 0.1-0.25·0.2·0.167 ≈ 0.092.
            return c - 0.25f * (a - b) * (pos - ix);
        }

        public virtual float Mean(float[] data)
        {
            float sum = 0;
            for (uint i = 0; i < data.Length; i++)
            {
                sum += data[i];
            }
            // An empty array gives 0/0, which is NaN for float.
            return sum / data.Length;
        }

        /// <summary>
        /// Scans [start, end), with end clamped to the array length; start must be a valid index
        /// because it seeds the result.
        /// </summary>
        public virtual float Min(float[] data, int start, int end)
        {
            if (end > data.Length)
            {
                end = data.Length;
            }

            var result = data[start];
            for (int ix = start; ix < end; ix++)
            {
                if (result > data[ix])
                {
                    result = data[ix];
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the index of the first smallest element; the strict comparison keeps the earlier
        /// index on ties. An empty array throws.
        /// </summary>
        public virtual uint Min_Elem(float[] data)
        {
            uint min = 0;
            float min_value = data[0];
            for (uint i = 0; i < data.Length; i++)
            {
                if (min_value > data[i])
                {
                    min = i;
                    min_value = data[i];
                }
            }

            return min;
        }

        /// <summary>
        /// The pitch classes pass the samples as both input and weight to get squared samples.
        /// </summary>
        public virtual void Weighted_Copy(float[] dataIn, float[] weight, float[] dataOut)
        {
            if (dataIn.Length != weight.Length || dataIn.Length != dataOut.Length)
                throw new ArgumentException();
            for (uint i = 0; i < dataOut.Length; i++)
                dataOut[i] = dataIn[i] * weight[i];
        }

        /// <summary>
        /// Sums only the first length elements.
        /// </summary>
        public virtual float Sum(float[] data, uint length)
        {
            float sum = 0;
            for (uint i = 0; i < length; i++)
                sum += data[i];

            return sum;
        }

        /// <summary>
        /// Adds the same value to every element in place.
        /// </summary>
        public virtual void Add(float[] data, float value)
        {
            for (uint i = 0; i < data.Length; i++)
                data[i] += value;
        }
    }
}
