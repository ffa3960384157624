/*
 * libooura: the native FFT that FFTOouraNative calls.
 *
 * Forward is unnormalised and writes the spectrum of a real signal in halfcomplex order:
 * out[0] = Re 0, out[n/2] = Re n/2, out[k] = Re k and out[n-k] = Im k for 0 < k < n/2, with
 * X_k = sum x_j exp(-2 pi i j k / n). Inverse takes that layout and returns the signal scaled by
 * 1/n, so inverse(forward(x)) = x. Neither changes its input. n must be a power of two. The work
 * areas ip and w of the callers are not needed by this radix-2 transform and are left alone.
 */
#include <math.h>
#include <stdlib.h>

/* In-place iterative radix-2 FFT of n complex values (re, im); sign -1 forward, +1 inverse. */
static void fft(int n, double *re, double *im, int sign)
{
    for (int i = 1, j = 0; i < n; i++)
    {
        int bit = n >> 1;
        for (; j & bit; bit >>= 1)
            j ^= bit;
        j ^= bit;
        if (i < j)
        {
            double t = re[i]; re[i] = re[j]; re[j] = t;
            t = im[i]; im[i] = im[j]; im[j] = t;
        }
    }
    for (int len = 2; len <= n; len <<= 1)
    {
        double angle = sign * 2.0 * M_PI / len;
        for (int start = 0; start < n; start += len)
        {
            for (int k = 0; k < len / 2; k++)
            {
                double wr = cos(angle * k), wi = sin(angle * k);
                int a = start + k, b = a + len / 2;
                double xr = re[b] * wr - im[b] * wi;
                double xi = re[b] * wi + im[b] * wr;
                re[b] = re[a] - xr; im[b] = im[a] - xi;
                re[a] += xr; im[a] += xi;
            }
        }
    }
}

void ooura_complexforward(int n, float *datain, float *dataout, float *temp, int *ip, float *w)
{
    double *re = malloc(sizeof(double) * n), *im = malloc(sizeof(double) * n);
    for (int i = 0; i < n; i++)
    {
        re[i] = datain[i];
        im[i] = 0;
    }
    fft(n, re, im, -1);
    dataout[0] = (float)re[0];
    dataout[n / 2] = (float)re[n / 2];
    for (int k = 1; k < n / 2; k++)
    {
        dataout[k] = (float)re[k];
        dataout[n - k] = (float)im[k];
    }
    free(re);
    free(im);
}

void ooura_complexinverse(int n, float *datain, float *dataout, float *temp, int *ip, float *w)
{
    double *re = malloc(sizeof(double) * n), *im = malloc(sizeof(double) * n);
    re[0] = datain[0]; im[0] = 0;
    re[n / 2] = datain[n / 2]; im[n / 2] = 0;
    for (int k = 1; k < n / 2; k++)
    {
        /* A real signal's spectrum is conjugate-symmetric: X_(n-k) = conj(X_k). */
        re[k] = datain[k]; im[k] = datain[n - k];
        re[n - k] = datain[k]; im[n - k] = -datain[n - k];
    }
    fft(n, re, im, 1);
    for (int i = 0; i < n; i++)
        dataout[i] = (float)(re[i] / n);
    free(re);
    free(im);
}

static float magnitude(int n, int bucket, int decibels, const float *datain)
{
    double re = datain[bucket];
    double im = (bucket == 0 || bucket == n / 2) ? 0 : datain[n - bucket];
    double mag = sqrt(re * re + im * im);
    if (decibels)
        return (float)(20.0 * log10(mag < 1e-10 ? 1e-10 : mag));
    return (float)mag;
}

float calculate_magnitude(int n, int bucket, int decibels, float *datain)
{
    return magnitude(n, bucket, decibels, datain);
}

void calculate_magnitudes(int n, int count, int decibels, float *datain, float *dataout)
{
    for (int k = 0; k < count && k <= n / 2; k++)
        dataout[k] = magnitude(n, k, decibels, datain);
}
