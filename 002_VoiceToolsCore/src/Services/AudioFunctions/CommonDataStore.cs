/*
 * Holds one fixed-length frame of float samples together with values derived from it on demand: a
 * squared-sample array, its sums over the whole frame and over the first half, and a forward FFT,
 * all produced through INativeAudioMethods. Each derived value has a flag, so repeated Init calls
 * reuse the stored result. Every LoadData overload ends with Reset, so results are recomputed
 * after new samples arrive. InitSquaredSum runs InitSquared first. InitDataFromFFT writes the
 * inverse transform back into Data, keeping the FFT flag but clearing the squared ones.
 */
using VoiceTools.Core.Models;

namespace VoiceTools.Core.Services.AudioFunctions
{
    public class CommonDataStore
    {
        INativeAudioMethods _audioMethods;
        public uint DataSize;
        public uint DataSizeHalf;
        public uint SampleRate;

        public float[] Data;

        public float[] Data_FFT;
        public bool Data_FFT_Calculated;

        public float[] Data_Squared;
        public bool Data_Squared_Calculated;
        public float Data_Squared_Sum;
        public float Data_Squared_SumHalf;
        public bool Data_Squared_Sum_Calculated;

        public CommonDataStore(uint dataSize, uint sampleRate, INativeAudioMethods audioMethods)
        {
            _audioMethods = audioMethods;
            DataSize = dataSize;
            // Integer division, so an odd size rounds down: 1025 gives 512.
            DataSizeHalf = DataSize / 2;
            SampleRate = sampleRate;
            Data_Squared = new float[DataSize];
            Data_FFT = new float[DataSize];
            Data = new float[DataSize];
        }

        public void LoadData(AudioBuffer audioBuffer, int skip)
        {
            audioBuffer.CopyDataTo(Data, (int)DataSize, skip);
            Reset();
        }
        public void LoadData(AudioBuffer audioBuffer)
        {
            audioBuffer.CopyDataTo(Data, (int)DataSize);
            Reset();
        }
        /// <summary>
        /// Copies Buffer[offset] through Buffer[offset + DataSize - 1] into Data, so the buffer
        /// must hold DataSize samples past the offset.
        /// </summary>
        public void LoadData(int offset, AudioBuffer audioBuffer)
        {
            int destI = 0;
            for (uint sourceI = (uint)offset; sourceI < offset + DataSize; sourceI++)
            {
                Data[destI] = audioBuffer.Buffer[(int)sourceI];
                destI++;
            }
            Reset();
        }
        /// <summary>
        /// Copies audioData.Length samples. A shorter array leaves the tail of Data from the
        /// previous load, and a longer one throws IndexOutOfRangeException.
        /// </summary>
        public void LoadData(short[] audioData)
        {
            for (uint i = 0; i < audioData.Length; i++)
            {
                Data[i] = audioData[i];
            }
            Reset();
        }

        public void InitSquared()
        {
            if (Data_Squared_Calculated)
            {
                return;
            }

            // Data is passed as both inputs, and the result goes to the separate Data_Squared
            // array, so Data itself is not changed.
            _audioMethods.Weighted_Copy(Data, Data, Data_Squared);

            Data_Squared_Calculated = true;
        }
        public void InitSquaredSum()
        {
            if (Data_Squared_Sum_Calculated)
            {
                return;
            }

            InitSquared();

            Data_Squared_SumHalf = _audioMethods.Sum(Data_Squared, DataSizeHalf);
            Data_Squared_Sum = _audioMethods.Sum(Data_Squared, DataSize);

            Data_Squared_Sum_Calculated = true;
        }

        public void InitFFT()
        {
            if (Data_FFT_Calculated)
            {
                return;
            }

            _audioMethods.ComplexForward(Data, Data_FFT);

            Data_FFT_Calculated = true;
        }
        /// <summary>
        /// Does nothing unless Data_FFT is flagged as current, because otherwise the spectrum would
        /// not match the loaded samples.
        /// </summary>
        public void InitDataFromFFT()
        {
            if (!Data_FFT_Calculated)
            {
                return;
            }

            _audioMethods.ComplexInverse(Data_FFT, Data);

            Data_FFT_Calculated = true;
            Data_Squared_Calculated = false;
            Data_Squared_Sum_Calculated = false;
        }

        public void Reset()
        {
            Data_FFT_Calculated = false;
            Data_Squared_Calculated = false;
            Data_Squared_Sum_Calculated = false;
        }
        /// <summary>
        /// Clears only the squared flags, so the next InitFFT returns at once and keeps the
        /// existing Data_FFT.
        /// </summary>
        public void ResetExceptFFT()
        {
            Data_Squared_Calculated = false;
            Data_Squared_Sum_Calculated = false;
        }
    }
}
