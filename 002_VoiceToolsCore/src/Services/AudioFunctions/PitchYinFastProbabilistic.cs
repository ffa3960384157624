/*
 * Estimates one window's pitch from the same FFT-built, normalized difference curve. Instead of
 * one threshold, it tries a ladder of thresholds and weighs the lag each one picks. The
 * one-argument Calculate prepares the squared samples, the half-window energy and the spectrum.
 * The main overload builds the curve, collects weight per lag from the static betaDist2 table, and
 * rejects empty or weak outcomes with null. Each remaining lag becomes a frequency with a
 * normalized probability, and Pitch is the frequency with the highest probability. Buffers are
 * reused across calls.
 */
using System.Collections.Generic;
using System.Linq;

namespace VoiceTools.Core.Services.AudioFunctions
{
    public class PitchYinFastProbabilistic
    {
        private INativeAudioMethods _audioMethods;

        private float[] _yin;
        private uint _sampleRate;
        private uint _yinLength;
        private uint _windowSize;

        private readonly float[] _dataSquared;
        private readonly float[] _dataFFT;
        private readonly float[] _compmul;
        private readonly float[] _sqdiff;
        private readonly float[] _kernel;
        private readonly float[] _kernel_fft;



        public PitchYinFastProbabilistic(uint windowSize, uint sampleRate, INativeAudioMethods audioMethods)
        {
            _sampleRate = sampleRate;
            _audioMethods = audioMethods;

            _windowSize = windowSize;
            _yinLength = windowSize / 2;
            _yin = new float[windowSize / 2];

            _dataSquared = new float[windowSize];
            _compmul = new float[windowSize];
            _sqdiff = new float[windowSize / 2];
            _kernel = new float[windowSize];

            _dataFFT = new float[windowSize];
            _kernel_fft = new float[windowSize];
        }

        public ProbabilisticPitchResult Calculate(float[] data, float[] dataFFT, float[] dataSquared, float dataSquaredSumHalf)
        {
            _sqdiff[0] = dataSquaredSumHalf;

            for (uint ix = 1; ix < _yinLength; ix++)
                _sqdiff[ix] = _sqdiff[ix - 1] - dataSquared[ix - 1] + dataSquared[_yinLength + ix - 1];

            // Adds the original E(0) to every entry to form E(0)+E(tau).
            _audioMethods.Add(_sqdiff, _sqdiff[0]);

            for (uint ix = 1; ix < _yinLength + 1; ix++)
                _kernel[ix] = data[_yinLength - ix];

            _audioMethods.ComplexForward(_kernel, _kernel_fft);

            // Complex product in a packed layout: real parts at ix, imaginary parts at
            // windowSize-ix, and bins 0 and yinLength real only.
            _compmul[0] = _kernel_fft[0] * dataFFT[0];
            _compmul[_yinLength] = _kernel_fft[_yinLength] * dataFFT[_yinLength];

            for (uint ix = 1; ix < _yinLength; ix++)
            {
                _compmul[ix] = _kernel_fft[ix] * dataFFT[ix] - _kernel_fft[_windowSize - ix] * dataFFT[_windowSize - ix];
                _compmul[_windowSize - ix] = _kernel_fft[_windowSize - ix] * dataFFT[ix] + _kernel_fft[ix] * dataFFT[_windowSize - ix];
            }

            // Must follow the product loop, since the one-argument path passes this same buffer as
            // dataFFT.
            _audioMethods.ComplexInverse(_compmul, _dataFFT);

            for (uint ix = 0; ix < _yinLength; ix++)
                _yin[ix] = _sqdiff[ix] - 2f * _dataFFT[ix + _yinLength];

            uint tau;
            float cumsum = 0;
            _yin[0] = 1f;
            // Normalizes by the running mean of entries 1..ix; a zero sum sets the entry to 1.
            for (uint ix = 1; ix < _yinLength; ix++)
            {
                cumsum += _yin[ix];

                if (cumsum != 0)
                {
                    _yin[ix] *= ix / cumsum;
                }
                else _yin[ix] = 1;
            }

            var min = _sampleRate / 900;
            // The search reads _yin[ic + 1], so lags stop below yinLength-1; at 44100 Hz the range
            // is lags 49 to 1102 unless the window is shorter.
            var max = System.Math.Min(_sampleRate / 40, _yinLength - 1);

            var dict = new Dictionary<uint, float>();
            // Thresholds step from 0.01 up to 1.00, each weighted by betaDist2[ix].
            for (int ix=0;ix<100;ix++)
            {
                // Stops at the first weight that is not positive, so trailing zero entries add
                // nothing.
                if (betaDist2[ix] <= 0)
                {
                    break;
                }
                var chance = 0.01 + ix * 0.01;

                tau = 0;
                // Raising the threshold can only add qualifying lags, so the lag found never moves
                // later as ix grows.
                for (uint ic = min; ic < max; ic++)
                {
                    if (_yin[ic] < chance && _yin[ic] < _yin[ic + 1])
                    {
                        tau = ic;
                        break;
                    }
                }

                if (tau != 0)
                {
                    // Thresholds that pick the same lag pool their weights; for example, if the
                    // first two both find lag 100, dict[100] is 0.012614 + 0.022715 = 0.035329.
                    if (dict.ContainsKey(tau))
                    {
                        dict[tau] += betaDist2[ix];
                    }
                    else
                    {
                        dict.Add(tau, betaDist2[ix]);
                    }
                }
            }

            // No threshold found a lag.
            if (!dict.Any())
            {
                return null;
            }

            // Rejects the frame unless a single lag has gathered at least 0.5 of raw weight.
            if (dict.OrderByDescending(m => m.Value).First().Value < 0.5)
            {
                return null;
            }

            var pitches = new Dictionary<float, float>();

            // Dividing by the total makes the stored probabilities sum to 1.
            var sum = dict.Values.Sum();
            foreach (var key in dict.Keys)
            {
                var chance = dict[key] / sum;
                // Each lag is refined by parabolic interpolation before conversion to Hz, so the
                // keys are fractional frequencies.
                var better_tau = _audioMethods.Quadratic_Peak_Pos(_yin, key);
                var freq = _sampleRate / better_tau;
                pitches.Add(freq, chance);
            }

            // OrderByDescending is stable, so a tie goes to whichever entry the dictionary
            // enumerates first.
            var pair = pitches.OrderByDescending(m => m.Value).First();
            return new ProbabilisticPitchResult
            {
                Pitch = pair.Key,
                Probabilities = pitches
            };
        }

        public ProbabilisticPitchResult Calculate(float[] data)
        {
            // data must be windowSize long, or Weighted_Copy throws ArgumentException.
            _audioMethods.Weighted_Copy(data, data, _dataSquared);

            float dataSquaredSumHalf = _audioMethods.Sum(_dataSquared, (uint)(data.Length / 2));

            _audioMethods.ComplexForward(data, _dataFFT);

            return Calculate(data, _dataFFT, _dataSquared, dataSquaredSumHalf);
        }

        /// <summary>
        /// Weights per threshold step, indexed like the loop in Calculate; only entries before the
        /// first non-positive value are read.
        /// </summary>
        static readonly float[] betaDist2 = {
            0.012614f,0.022715f,0.030646f,0.036712f,0.041184f,
            0.044301f,0.046277f,0.047298f,0.047528f,0.047110f,
            0.046171f,0.044817f,0.043144f,0.041231f,0.039147f,
            0.036950f,0.034690f,0.032406f,0.030133f,0.027898f,
            0.025722f,0.023624f,0.021614f,0.019704f,0.017900f,
            0.016205f,0.014621f,0.013148f,0.011785f,0.010530f,
            0.009377f,0.008324f,0.007366f,0.006497f,0.005712f,
            0.005005f,0.004372f,0.003806f,0.003302f,0.002855f,
            0.002460f,0.002112f,0.001806f,0.001539f,0.001307f,
            0.001105f,0.000931f,0.000781f,0.000652f,0.000542f,
            0.000449f,0.000370f,0.000303f,0.000247f,0.000201f,
            0.000162f,0.000130f,0.000104f,0.000082f,0.000065f,
            0.000051f,0.000039f,0.000030f,0.000023f,0.000018f,
            0.000013f,0.000010f,0.000007f,0.000005f,0.000004f,
            0.000003f,0.000002f,0.000001f,0.000001f,0.000001f,
            0.000000f,0.000000f,0.000000f,0.000000f,0.000000f,
            0.000000f,0.000000f,0.000000f,0.000000f,0.000000f,
            0.000000f,0.000000f,0.000000f,0.000000f,0.000000f,
            0.000000f,0.000000f,0.000000f,0.000000f,0.000000f,
            0.000000f,0.000000f,0.000000f,0.000000f,0.000000f };
    }
}
