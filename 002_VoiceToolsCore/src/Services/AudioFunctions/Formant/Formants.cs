/*
 * Estimates up to four formant frequencies from a 20 ms audio frame. Calculate first checks the
 * frame length. It then applies a cached Gaussian window and a pre-emphasis filter in place, fits
 * a 10th-order linear predictor with the Burg method, and finds the roots of the prediction
 * polynomial. Up to four roots that pass the resonance filters are converted through FormantData
 * and FormantResult. The window cache and the resolved INativeAudioMethods are static fields
 * shared by all callers. Two Levinson–Durbin routines compute predictor coefficients from
 * autocorrelation instead of the Burg recursion.
 */
using System;
using System.Linq;
using System.Numerics;
using MathNet.Numerics;
using VoiceTools.Core.Services.AudioFunctions.Formant;

namespace VoiceTools.Core.Services.AudioFunctions.Formant
{
    public static class Formants
    {
        /// <summary>
        /// Gaussian window cache, rebuilt only when a frame of a different length arrives.
        /// </summary>
        static float[] _window;
        static int _windowSize = 0;

        /// <summary>
        /// Resolved on the first Calculate call; ApplyWindow depends on it already being set.
        /// </summary>
        static INativeAudioMethods _nativeAudioMethods;

        /// <summary>
        /// Runs the Burg recursion and returns the negated coefficients a1..a_lpOrder. It returns
        /// an empty array when the power or a stage denominator is not positive, as with an
        /// all-zero frame.
        /// </summary>
        static double[] CalculateCoefficients_Burg(float[] data, int lpOrder)
        {
            double[] prediction_coefficients = new double[lpOrder];

            double vec_burg_gain = vecBurgBuffered(prediction_coefficients, lpOrder, data);

            if (vec_burg_gain <= 0) // failure
            {
                prediction_coefficients = new double[0];
                vec_burg_gain = 1e-10;
            }

            vec_burg_gain *= data.Length;

            // Return the negative of the prediction coef
            for (int ii = 0; ii < prediction_coefficients.Length; ii++)
            {
                prediction_coefficients[ii] = -prediction_coefficients[ii];
            }

            return prediction_coefficients;
        }
        /// <summary>
        /// Burg recursion over 1-based work arrays. lpc receives the coefficients, and the return
        /// value is the residual power: it starts as the frame's mean square and is multiplied by
        /// (1 − k²) at each order. The power is returned early when it is not positive, and 0 is
        /// returned when a stage has no error energy.
        /// </summary>
        static double vecBurgBuffered(double[] lpc, int lpOrder, float[] data)
        {
            double[] ef = new double[data.Length + 1];
            double[] eb = new double[data.Length + 1];
            double[] a = new double[lpOrder + 1];

            double p = 0;

            for (int i = 0; i < data.Length; i++)
            {
                p += data[i] * data[i];
            }

            p /= data.Length;

            if (p <= 0)
            {
                return p;
            }

            // Sets ef[i] = data[i-1] and eb[i] = data[i] for i = 1..n-1, so the forward and
            // backward error series start as the frame offset by one sample.
            ef[1] = data[0];
            eb[data.Length - 1] = data[data.Length - 1];
            for (int i = 2; i <= data.Length - 1; i++)
            {
                ef[i] = eb[i - 1] = data[i - 1];
            }

            // Main loop :
            for (int m = 1; m <= lpOrder; m++)
            {
                double num = 0, denom = 0;
                for (int i = 1; i <= data.Length - m; i++)
                {
                    num += ef[i] * eb[i];
                    denom += ef[i] * ef[i] + eb[i] * eb[i];
                }

                if (denom <= 0)
                {
                    return 0;
                }

                // Reflection coefficient k for order m. Because denom is at least 2|num|, |k|
                // stays at most 1 and the power cannot turn negative.
                lpc[m - 1] = 2 * num / denom;
                p *= 1 - lpc[m - 1] * lpc[m - 1];

                // Levinson update of the lower coefficients from the previous order's copy in a.
                // That copy is refreshed only afterwards, so this step reads old values.
                for (int i = 1; i <= m - 1; i++)
                {
                    lpc[i - 1] = a[i] - lpc[m - 1] * a[m - i];
                }

                // The error series and the copy in a are needed only for a further order, so the
                // last pass skips them.
                if (m < lpOrder)
                {
                    for (int i = 1; i <= m; i++)
                    {
                        a[i] = lpc[i - 1];
                    }

                    // Each step reads eb[i] before overwriting it, and reads ef[i+1] and eb[i+1]
                    // before their own turn, so the in-place update uses only values from the
                    // previous stage.
                    for (int i = 1; i <= data.Length - m - 1; i++)
                    {
                        ef[i] -= a[m] * eb[i];
                        eb[i] = eb[i + 1] - a[m] * ef[i + 1];
                    }
                }
            }

            return p;
        }

        /// <summary>
        /// Computes autocorrelation R[0..lpOrder], then runs the Levinson–Durbin recursion. anew
        /// holds 1, a1..am, and E holds the prediction error. After Array.Reverse the result is
        /// [a_lpOrder, ..., a1, 1], with length lpOrder + 1. An all-zero frame makes R[0] zero and
        /// the first division NaN.
        /// </summary>
        static double[] CalculateCoefficients_Durbin2(float[] data, int lpOrder)
        {
            int m, j;
            double[] a = new double[lpOrder + 1];
            double[] anew = new double[lpOrder + 1];
            double[] aold = new double[lpOrder + 1];
            double E;

            double [] R = new double[lpOrder + 1];
            for (int i = 0; i < lpOrder + 1; i++)
            {
                R[i] = 0;
                for (j = 0; j < data.Length - i; j++)
                {
                    R[i] += data[j] * data[j + i];
                }
            }

            E = R[0];

            a[1] = -R[1] / R[0];
            anew[0] = 1;
            anew[1] = a[1];
            E *= (1 - a[1] * a[1]);

            for (m = 2; m <= lpOrder; m++)
            {
                // aold keeps the previous coefficients in reversed order, so the later update can
                // use them while anew is changing.
                for (j = 1; j < m; j++)
                {
                    aold[j] = anew[m - j];
                }

                a[m] = 0;
                for (j = 0; j < m; j++)
                {
                    a[m] -= anew[j] * R[m - j];
                }

                a[m] /= E;

                for (j = 1; j < m; j++)
                {
                    anew[j] += a[m] * aold[j];
                }

                anew[m] = a[m];

                E *= (1 - a[m] * a[m]);
            }

            Array.Reverse(anew);
            return anew;
        }

        /// <summary>
        /// Levinson–Durbin on 1-based arrays: R[i+1] holds the lag-i autocorrelation and alpha[1]
        /// is the leading 1. Returns alpha[2..] as the coefficients: lpOrder of them normally,
        /// fewer if E drops to zero or below and the loop stops early, and none if the frame energy
        /// R[1] is zero.
        /// </summary>
        static double[] CalculateCoefficients_Durbin(float[] data, int lpOrder)
        {
            double[] R = new double[lpOrder + 2];
            double[] alpha = new double[lpOrder + 2];
            double[] K = new double[lpOrder + 1];
            double E;

            int size;
            int i2;
            int i = lpOrder + 1;

            i = lpOrder;
            for (; i >= 0; i--)
            {
                double r = 0;
                for (int j = i; j < data.Length; j++)
                {
                    r += data[j] * data[j - i];
                }
                R[i + 1] = r;
            }

            if (R[1] == 0.0)
            {
                i2 = 1;
                E = 1e-10;
            }
            else
            {
                alpha[1] = 1.0;
                alpha[2] = K[1] = -R[2] / R[1];
                E = R[1] + R[2] * K[1];
                i2 = 2;
                for (; i2 <= lpOrder; i2++)
                {
                    double tmpSmK = 0;
                    i = 1;
                    for (; i <= i2; i++)
                    {
                        tmpSmK += R[i2 - i + 2] * alpha[i];
                    }
                    K[i2] = -tmpSmK / E;
                    i = 2;
                    // Updates the pair alpha[i] and alpha[i2-i+2] in place, using temp so both
                    // sides read old values. For i2 = 4 it touches pairs (2,4) and (3,3).
                    for (; i <= i2 / 2 + 1; i++)
                    {
                        double temp = alpha[i] + K[i2] * alpha[i2 - i + 2];
                        alpha[i2 - i + 2] += K[i2] * alpha[i];
                        alpha[i] = temp;
                    }
                    alpha[i2 + 1] = K[i2];
                    E += K[i2] * tmpSmK;
                    if (E <= 0)
                        break;
                }
            }
            size = i2 - 1;
            double[] lpc = new double[size];
            i = 1;
            for (; i <= size; i++)
            {
                lpc[i - 1] = alpha[i + 1];
            }
            return lpc;
        }

        /* Wrapper methods */

        public static int DataLength(double sampleRate)
        {
            return (int)(0.02 * sampleRate);
        }

        /// <summary>
        /// The window and pre-emphasis change the array in place, so a caller that still needs the
        /// raw samples has to pass a copy. Any length other than DataLength(sampleRate) throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static FormantResult Calculate(float[] data, double sampleRate)
        {
            if (data.Length != DataLength(sampleRate))
            {
                throw new IndexOutOfRangeException($"Data length should be {DataLength(sampleRate)} for this samplerate");
            }

            if (_nativeAudioMethods == null)
            {
                _nativeAudioMethods = Ioc.Resolve<INativeAudioMethods>();
            }

            ApplyWindow(data);
            ApplyPreEmphasis(data, sampleRate);

            // A 10th-order fit gives a degree-10 polynomial, so at most five conjugate root pairs
            // compete for the four formant slots.
            return FormantResult.Calculate(FindFormants_Simple(FindRoots(CalculateCoefficients_Burg(data, 10)), sampleRate));
        }

        static void ApplyWindow(float[] data)
        {
            if (_windowSize != data.Length)
            {
                _windowSize = data.Length;
                // MathNet Gauss window with parameter 2.5, converted to float once per length.
                _window = MathNet.Numerics.Window.Gauss(_windowSize, 2.5).Select(m => (float)m).ToArray();
            }

            // Passes data as both the source and the destination, with the cached window as the
            // weights.
            _nativeAudioMethods.Weighted_Copy(data, _window, data);
        }

        static void ApplyPreEmphasis(float[] data, double sampleRate)
        {
            // At 16000 Hz the coefficient is exp(−0.0785), about 0.924; it approaches 1 as the
            // sample rate rises.
            float preEmphasisValue = (float)Math.Exp(-1256.6370614359173 / sampleRate);

            // First order non-recursive filter: y[i] = x[i] - a*x[i-1]
            for (int j = data.Length - 1; j >= 1; j--)
            {
                // Walking from the end means data[j-1] is still the original sample when it is
                // used. data[0] is left unchanged.
                data[j] -= preEmphasisValue * data[j - 1];
            }
        }

        /// <summary>
        /// When the Burg step fails it returns an empty coefficient array, which becomes the
        /// constant polynomial 1.
        /// </summary>
        static Complex[] FindRoots(double[] coefficients)
        {
            // The polynomial z^n + a1 z^(n-1) + ... + an, with its coefficients in ascending order.
            return MathNet.Numerics.FindRoots.Polynomial(Enumerable.Reverse(coefficients).Concat(new[] { 1.0 }).ToArray());
        }

        /// <summary>
        /// Keeps roots in the upper half plane, so each conjugate pair counts once. A root must
        /// have magnitude 0.7 to 1.0 and an angle at least epsylon from both 0 and π, and roots are
        /// taken in ascending angle, up to four. epsylon is the angle of 100 Hz, about 0.039 rad at
        /// 16000 Hz. Slots that are never filled keep frequency 0.
        /// </summary>
        static FormantData[] FindFormants_Filtered(Complex[] roots, double sampleRate)
        {
            FormantData[] formants = new FormantData[4];

            int i = 0;

            double epsylon = 100 * 2 * Math.PI / sampleRate;

            foreach (var root in roots.OrderBy(r => r.Phase)) // lowest frequency first
            {
                // Real roots pass this check, but their angle is 0 or π, so the angle test drops
                // them.
                if (root.Imaginary < 0) continue;

                if (root.Magnitude < 0.7 || root.Magnitude > 1.0)
                    continue;

                if (root.Phase < epsylon || root.Phase > Math.PI - epsylon)
                    continue;

                // Candidates arrive in ascending angle, so stopping here discards only
                // higher-frequency roots.
                if (i >= formants.Length) break;

                formants[i++] = FormantData.Calculate(root, sampleRate);
            }

            return formants;
        }

        /// <summary>
        /// Applies the same filters and ordering as FindFormants_Filtered.
        /// </summary>
        static FormantData[] FindFormants_Simple(Complex[] roots, double sampleRate)
        {
            FormantData[] formants = new FormantData[4];

            int i = 0;

            double epsylon = 100 * 2 * Math.PI / sampleRate;

            foreach (var root in roots.OrderBy(r => r.Phase)) // lowest frequency first
            {
                if (root.Imaginary < 0) continue;

                if (root.Magnitude < 0.7 || root.Magnitude > 1.0) continue;

                if (root.Phase < epsylon || root.Phase > Math.PI - epsylon)
                    continue;

                if (i >= formants.Length) break; // 4 formants

                formants[i++] = FormantData.Calculate(root, sampleRate);
            }

            return formants;
        }
    }
}
