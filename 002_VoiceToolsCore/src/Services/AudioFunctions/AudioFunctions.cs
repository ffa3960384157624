/*
 * Holds one window of audio samples and runs pitch, volume, spectrum and noise-cancel calculations
 * on it through an injected native helper. Init must run first: it resolves the native methods,
 * sizes every buffer to the window and works out the low-pitch reduction factor. A LoadData call
 * then fills the shared CommonDataStore and clears its cache flags. Each Calculate method asks the
 * store for only the derived arrays it needs (FFT, squares, sums), so later calls on the same
 * loaded data reuse them.
 */
using System;
using VoiceTools.Core.Models;
using VoiceTools.Core.Services.WindowFunctions;

namespace VoiceTools.Core.Services.AudioFunctions
{
    /// <summary>
    /// Every public method other than Dispose reads _commonData or _audioMethods, so Init must have
    /// been called first.
    /// </summary>
    public class AudioFunctions : IDisposable
    {

        INativeAudioMethods _audioMethods;
        CommonDataStore _commonData;

        /// <summary>
        /// The detectors are created on first use with the store's current size and sample rate,
        /// then reused for every later window.
        /// </summary>
        PitchYinFast _pitchYin;
        PitchYinFastDoubleTau _pitchYinTest;
        PitchYinFastProbabilistic _pitchYinProbabilistic;

        double[,] _cancelNoise;
        float[] _window;

        double[] _noiseCancel;
        int _noiseCancelCount;
        bool _lowPitchMode;
        uint _magnitudeCount;

        /// <summary>
        /// Ratio between the sample rate and the reduced rate used in low-pitch mode; it is 1 until
        /// Init computes it.
        /// </summary>
        int _lowPitchReductionFactor = 1;

        /// <summary>
        /// One running minimum store per channel, so CancelNoise accepts channel 0, 1 or 2.
        /// </summary>
        MinValueCollection[] _noiseCancelData;

        public CommonDataStore CommonData { get => _commonData; }
        public int LowPitchReductionFactor { get => _lowPitchReductionFactor;  }
        public INativeAudioMethods NativeAudioMethods => _audioMethods;

        /// <summary>
        /// Passes the reduction factor as the skip count, and the flag makes CalculatePitchYin
        /// divide its pitch by that same factor.
        /// </summary>
        public void LoadDataLowPitchMode(AudioBuffer audioBuffer)
        {
            _commonData.LoadData(audioBuffer, _lowPitchReductionFactor);
            _lowPitchMode = true;
        }
        public void LoadData(AudioBuffer audioBuffer)
        {
            _commonData.LoadData(audioBuffer);
            _lowPitchMode = false;
        }

        /// <summary>
        /// Copies a straight run from Buffer starting at offset, so a cyclic buffer is refused
        /// before any data is read.
        /// </summary>
        public void LoadData(int offset, AudioBuffer audioBuffer)
        {
            if (audioBuffer.Cyclic)
            {
                throw new Exception("Only valid on none cyclic data");
            }
            
            _commonData.LoadData(offset, audioBuffer);
            _lowPitchMode = false;
        }
        public void LoadData(short[] audioData)
        {
            _commonData.LoadData(audioData);
            _lowPitchMode = false;
        }


        /// <summary>
        /// Calling Init again rebuilds every buffer for the new size and rate, and any earlier
        /// store and its loaded data are dropped.
        /// </summary>
        public void Init(uint windowSize, uint sampleRate)
        {
            _audioMethods = Ioc.Resolve<INativeAudioMethods>();
            _audioMethods.Init(windowSize);

           
            _noiseCancel = new double[windowSize];
            _noiseCancelCount = 0;

            // Cleared so these detectors are rebuilt at the new window size on their next use.
            _pitchYin = null;
            _pitchYinProbabilistic = null;

            _commonData = new CommonDataStore(windowSize, sampleRate,_audioMethods);

            _window = new HannWindow().GetWindow((int)windowSize);

            _cancelNoise = new double[4, windowSize / 2];


            _lowPitchReductionFactor = 1;

            // Raises the factor while the reduced rate stays at or above 8000 Hz. At 44100 it
            // stops at 5 (8820 Hz), at 48000 it stops at 6 (8000 Hz), and below 16000 it stays 1.
            while (sampleRate / (_lowPitchReductionFactor + 1) >= 8000)
            {
                _lowPitchReductionFactor++;
            }

            // Each collection covers windowSize / 2 bins, enough for the rank - 1 index used in
            // CancelNoise.
            _noiseCancelData = new MinValueCollection[]
            {
                new MinValueCollection( 10, 100 , (int)windowSize / 2), 
                new MinValueCollection( 10, 100, (int)windowSize / 2),
                new MinValueCollection( 10, 100, (int)windowSize / 2) };
        }

        /// <summary>
        /// Fills the FFT, the squares and both sums, then hands them to the fast YIN detector with
        /// a threshold of 0.1.
        /// </summary>
        public PitchResult CalculatePitchYin()
        {
            _commonData.InitFFT();
            _commonData.InitSquared();
            _commonData.InitSquaredSum();

            if (_pitchYin == null)
            {
                _pitchYin = new PitchYinFast(_commonData.DataSize, _commonData.SampleRate, _audioMethods);
            }

            var result = _pitchYin.Calculate(_commonData.Data,
                _commonData.Data_FFT,
                _commonData.Data_Squared,
                _commonData.Data_Squared_SumHalf,
                0.1f);
            
            // In low-pitch mode the result is divided back by the factor. For example, with factor
            // 5 a raw 400 is reported as 80.
            if (_lowPitchMode)
            {
                result.Pitch /= _lowPitchReductionFactor;
            }
            return result;
        }


        /// <summary>
        /// Uses the same inputs and the same 0.1 threshold as CalculatePitchYin, but with the
        /// double-tau detector and no low-pitch rescaling.
        /// </summary>
        public PitchResult CalculatePitchTest()
        {


            _commonData.InitFFT();
            _commonData.InitSquared();
            _commonData.InitSquaredSum();

            if (_pitchYinTest == null)
            {
                _pitchYinTest = new PitchYinFastDoubleTau(_commonData.DataSize, _commonData.SampleRate, _audioMethods);
            }

            return _pitchYinTest.Calculate(_commonData.Data,
                _commonData.Data_FFT,
                _commonData.Data_Squared,
                _commonData.Data_Squared_SumHalf,
                0.1f);
        }

        /// <summary>
        /// Gets the same cached inputs as the other detectors, but passes no threshold.
        /// </summary>
        public ProbabilisticPitchResult CalculatePitchYinProbabilistic()
        {
            _commonData.InitFFT();
            _commonData.InitSquared();
            _commonData.InitSquaredSum();

            if (_pitchYinProbabilistic == null)
            {
                _pitchYinProbabilistic = new PitchYinFastProbabilistic(_commonData.DataSize, _commonData.SampleRate, _audioMethods);
            }

            return _pitchYinProbabilistic.Calculate(_commonData.Data,
                _commonData.Data_FFT,
                _commonData.Data_Squared,
                _commonData.Data_Squared_SumHalf);
        }

        /// <summary>
        /// The length of output sets how many bins the native call fills.
        /// </summary>
        public void CalculateMagnitudes(bool inDecibels, ref float[] output)
        {
            _commonData.InitFFT();
            _audioMethods.CalculateMagnitudes((uint)output.Length, inDecibels, _commonData.Data_FFT, output);
        }

        /// <summary>
        /// Mean power in decibels, 10·log10(sum of squares / sample count). For example, a sum of
        /// 1000 over 100 samples gives 10 dB.
        /// </summary>
        public float CalculateVolumeDB()
        {
            _commonData.InitSquared();
            _commonData.InitSquaredSum();

            // An all-zero window would give log10(0); returning 0 avoids that.
            if (_commonData.Data_Squared_Sum == 0)
            {
                return 0;
            }
            return 10f * (float)Math.Log10(_commonData.Data_Squared_Sum / _commonData.DataSize);
        }

        /// <summary>
        /// Writes back into Data without touching the cache flags, so any FFT or squares cached
        /// before this call still describe the unwindowed data.
        /// </summary>
        public void ApplyWindow()
        {
            _audioMethods.Weighted_Copy(_commonData.Data, _window, _commonData.Data);
        }

        /// <summary>
        /// Subtracts a per-bin noise magnitude from the spectrum, keeps each bin's phase, and turns
        /// the result back into samples in Data.
        /// </summary>
        public void CancelNoise(int channel)
        {
            
            _commonData.InitFFT();

            var spectrum = _commonData.Data_FFT;


            // Lowest and high sample result in data loss so avoid those.
            _noiseCancelData[channel].Start();
            // Bin rank keeps its real part at index rank and its imaginary part at DataSize -
            // rank. Bin 0 and bin DataSizeHalf are skipped.
            for (uint rank = 1; rank < _commonData.DataSizeHalf; rank++)
            {
                var re = spectrum[rank];
                var im = spectrum[_commonData.DataSize - rank];
                double polMag = Math.Sqrt(re * re + im * im);
                double polAngle = Math.Atan2(im, re);


                // Removes the value returned by this channel's collection for the bin, and clamps
                // anything that falls below zero to zero.
                polMag -= _noiseCancelData[channel].UpdateAndGet((float)polMag, (int)rank-1);
                if (polMag < 0)
                {
                    polMag = 0;
                }
                // Rebuilds the bin from the reduced magnitude and the old angle, with the
                // imaginary part taking the old sign. For example, re 3 and im 4 give a magnitude
                // of 5; minus 2 that is 3, so re becomes 1.8 and im becomes 2.4.
                re = (float)(polMag * Math.Cos(polAngle));
                if (im < 0)
                {
                    im = -(float)Math.Sqrt(polMag * polMag - re * re);
                }
                else
                {
                    im = (float)Math.Sqrt(polMag * polMag - re * re);
                }
                spectrum[rank] = re;
                spectrum[_commonData.DataSize - rank] = im;
            }

            // The inverse overwrites Data, and Data_FFT already holds the matching spectrum.
            _audioMethods.ComplexInverse(spectrum, _commonData.Data);
            // Keeps the FFT flag set because Data_FFT matches the new Data, while the squares and
            // sums must be computed again.
            _commonData.ResetExceptFFT();
        }
        public void CancelNoise()
        {
        }

        public void Dispose()
        {
            _audioMethods?.Dispose();
        }

        /// <summary>
        /// Caches the loaded window and its derived arrays. Each Init method fills its array only
        /// once per load, until Reset or ResetExceptFFT clears the flags.
        /// </summary>
        public class CommonDataStore
        {
            INativeAudioMethods _audioMethods;

            public uint DataSize;
            public uint DataSizeHalf;
            public uint SampleRate;

            // Allocations to use once per run
            public float[] Data;

            public float[] Data_FFT;
            public bool Data_FFT_Calculated = false;

            public float[] Data_Squared;
            public bool Data_Squared_Calculated = false;

            public float Data_Squared_Sum;
            /// <summary>
            /// Sum of squares over the first DataSizeHalf samples; the pitch detectors get it next
            /// to the data.
            /// </summary>
            public float Data_Squared_SumHalf;
            public bool Data_Squared_Sum_Calculated = false;

            public CommonDataStore(uint dataSize, uint sampleRate, INativeAudioMethods audioMethods)
            {
                _audioMethods = audioMethods;
                DataSize = dataSize;
                DataSizeHalf = DataSize / 2;
                SampleRate = sampleRate;

                Data_Squared = new float[DataSize];
                Data_FFT = new float[DataSize];
                Data = new float[DataSize];
            }

            /// <summary>
            /// Every LoadData variant ends with Reset, so no cached value from the previous window
            /// survives.
            /// </summary>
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
            /// Reads Buffer[offset] through Buffer[offset + DataSize - 1], and the caller must keep
            /// that range inside the buffer.
            /// </summary>
            public void LoadData(int offset, AudioBuffer audioBuffer)
            {
                var skip = 0;
                
                for(var i = offset; i < offset + DataSize; i++)
                {
                    Data[skip] = audioBuffer.Buffer[i];
                    skip++;
                }
                Reset();
            }

            /// <summary>
            /// Copies audioData.Length samples. A shorter array leaves the tail of Data holding
            /// earlier samples, and a longer one runs past Data.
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
                // Calling Weighted_Copy with Data as both inputs fills Data_Squared, which the
                // sums below read.
                _audioMethods.Weighted_Copy(Data, Data, Data_Squared);
                Data_Squared_Calculated = true;
            }
            public void InitSquaredSum()
            {
                if (Data_Squared_Sum_Calculated)
                {
                    return;
                }
                // The sums read Data_Squared, so the squares are made sure of first.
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
            /// Does nothing until an FFT exists. Afterwards Data equals the inverse of Data_FFT, so
            /// the FFT stays valid and the squares are marked stale.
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

            public void ResetExceptFFT()
            {
                Data_Squared_Calculated = false;
                Data_Squared_Sum_Calculated = false;
            }





       
        }
    }
}
