/*
 * Retries an async action once per delay entry, waiting that many milliseconds before each attempt
 * and rethrowing only the last failure.
 */
namespace VoiceTools.Core.Services
{
    using System;
    using System.Threading.Tasks;

    public static class RetryService
    {
        public static async Task Retry(int[] retryIntervals, Func<Task> action)
        {
            var retry = 0;

            // An empty array runs nothing and returns normally.
            while (retry < retryIntervals.Length)
            {
                try
                {
                    // Non-positive entries skip the wait, so [0, 500] tries at once, then after
                    // 500 ms.
                    if (retryIntervals[retry] > 0)
                    {
                        await Task.Delay(retryIntervals[retry]);
                    }
                    await action();
                    break;
                }
                catch
                {
                    // Earlier failures are swallowed so the next delay gets its attempt.
                    if (retry == retryIntervals.Length - 1)
                    {
                        throw;
                    }
                }
                retry++;
            }
        }
    }
}
