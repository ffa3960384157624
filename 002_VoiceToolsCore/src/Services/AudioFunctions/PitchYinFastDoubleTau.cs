/*
 * Estimates one window's pitch from an FFT-built difference curve normalized by its running mean.
 * It accepts a lag only when the curve is low both at that lag and at twice the lag. The
 * one-argument Calculate prepares the squared samples, the first half's energy and the spectrum,
 * and the main overload builds and searches the curve. Working buffers belong to the instance and
 * are reused on every call. It returns null when no lag passes.
 */
namespace VoiceTools.Core.Services.AudioFunctions
{
    public class PitchYinFastDoubleTau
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

        public PitchYinFastDoubleTau(uint windowSize, uint sampleRate, INativeAudioMethods audioMethods)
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

        public PitchResult Calculate(float[] data, float[] dataFFT, float[] dataSquared, float dataSquaredSumHalf, float tol = 0.15f)
        {
            _sqdiff[0] = dataSquaredSumHalf;

            for (uint ix = 1; ix < _yinLength; ix++)
                _sqdiff[ix] = _sqdiff[ix - 1] - dataSquared[ix - 1] + dataSquared[_yinLength + ix - 1];

            // Gives every entry E(0)+E(tau); the value passed is read before any element changes.
            _audioMethods.Add(_sqdiff, _sqdiff[0]);

            for (uint ix = 1; ix < _yinLength + 1; ix++)
                _kernel[ix] = data[_yinLength - ix];

            _audioMethods.ComplexForward(_kernel, _kernel_fft);

            // The product uses a packed spectrum layout: real parts at ix, imaginary parts at
            // windowSize-ix, and bins 0 and yinLength real only.
            _compmul[0] = _kernel_fft[0] * dataFFT[0];
            _compmul[_yinLength] = _kernel_fft[_yinLength] * dataFFT[_yinLength];

            for (uint ix = 1; ix < _yinLength; ix++)
            {
                _compmul[ix] = _kernel_fft[ix] * dataFFT[ix] - _kernel_fft[_windowSize - ix] * dataFFT[_windowSize - ix];
                _compmul[_windowSize - ix] = _kernel_fft[_windowSize - ix] * dataFFT[ix] + _kernel_fft[ix] * dataFFT[_windowSize - ix];
            }

            // Overwrites dataFFT on the one-argument path, which is why it runs only after the
            // product loop.
            _audioMethods.ComplexInverse(_compmul, _dataFFT);

            for (uint ix = 0; ix < _yinLength; ix++)
                _yin[ix] = _sqdiff[ix] - 2f * _dataFFT[ix + _yinLength];

            uint tau = 0;
            float cumsum = 0;
            _yin[0] = 1f;
            // Each entry is scaled by ix over the sum of entries 1..ix; a zero sum, as with
            // all-zero input, forces 1.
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
            var max = _sampleRate / 40;
            // Twice any searched lag must stay inside the curve, so max is limited to a quarter of
            // the window, for example 512 for 2048 samples.
            if (max > _yinLength / 2)
            {
                max = _yinLength / 2;
            }

            for (uint ix = min; ix < max; ix++)
            {
                // Sums the curve at tau and 2·tau against tol, and requires the curve to rise at
                // tau+1.
                if (_yin[ix] + _yin[ix * 2] < tol && _yin[ix] < _yin[ix + 1])
                {
                    tau = ix;
                    break;
                }
            }

            if (tau == 0)
            {
                // No lag passed, so null is returned.
                return null;
            }

            var better_tau = _audioMethods.Quadratic_Peak_Pos(_yin, tau);

            // A refined lag that is not positive yields a zeroed result.
            if (better_tau <= 0) return new PitchResult();

            return new PitchResult
            {
                Confidence = 1 - _audioMethods.Quadratic_Peak_Mag(_yin, better_tau),
                Pitch = _sampleRate / better_tau
            };
        }

        public PitchResult Calculate(float[] data, float tol = 0.15f)
        {
            // Input length must equal windowSize; Weighted_Copy throws ArgumentException
            // otherwise.
            _audioMethods.Weighted_Copy(data, data, _dataSquared);

            float dataSquaredSumHalf = _audioMethods.Sum(_dataSquared, (uint)(data.Length / 2));

            _audioMethods.ComplexForward(data, _dataFFT);

            return Calculate(data, _dataFFT, _dataSquared, dataSquaredSumHalf, tol);
        }
    }
}
