/*
 * Checks FFTOouraNative on a 64-point signal of 1 + 3·cos at bin 5 + 2·sin at bin 9. The forward
 * transform writes real parts at index k and imaginary parts at N−k. That makes index 0 equal 64,
 * index 5 equal 3·64/2 = 96, index 59 zero, index 9 zero and index 55 equal −2·64/2 = −64.
 */
using System;
using System.Linq;
using VoiceTools.Droid.Services;
using Xunit;

namespace VoiceTools.Tests
{
    public class FFTTests
    {
        const int N = 64;

        [Fact]
        public void ForwardWritesHalfcomplexOrderAndInverseGivesTheSignalBack()
        {
            var fft = new FFTOouraNative(N);
            var signal = Enumerable.Range(0, N).Select(n => (float)(3 * Math.Cos(2 * Math.PI * 5 * n / N) + 2 * Math.Sin(2 * Math.PI * 9 * n / N) + 1)).ToArray();
            var copy = (float[])signal.Clone();
            var spectrum = new float[N];
            var back = new float[N];

            fft.ComplexForward(signal, spectrum);
            fft.ComplexInverse(spectrum, back);

            // The forward transform must leave its input array unchanged.
            Assert.Equal(copy, signal);
            Assert.Equal(N, spectrum[0], 3);
            Assert.Equal(3 * N / 2, spectrum[5], 3);
            Assert.Equal(0, spectrum[N - 5], 3);
            Assert.Equal(0, spectrum[9], 3);
            Assert.Equal(-2 * N / 2, spectrum[N - 9], 3);
            Assert.Equal(0, spectrum[N / 2], 3);
            for (int i = 0; i < N; i++)
            {
                // Matching to 4 decimals shows the inverse already divides by N.
                Assert.Equal(signal[i], back[i], 4);
            }

            var magnitudes = new float[N / 2];
            // Magnitudes pair index k with N−k: √(96²+0²) = 96 at bin 5 and √(0²+64²) = 64 at bin
            // 9; the true flag gives 20·log10(96).
            fft.CalculateMagnitudes(N / 2, false, spectrum, magnitudes);
            Assert.Equal(3 * N / 2, magnitudes[5], 3);
            Assert.Equal(2 * N / 2, magnitudes[9], 3);
            Assert.Equal(20 * Math.Log10(3 * N / 2), fft.CalculateMagnitude(5, true, spectrum), 3);
        }
    }
}
