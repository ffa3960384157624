/*
 * Reports screens, events and errors; the spectrogram paint handler reports its errors through
 * TrackErrorOnce.
 */
using System;

namespace VoiceTools.Core.Services.Interfaces
{
    public interface IAnalyticsService
    {
        void SetScreen(string screenName);
        void TrackEvent(string eventName);
        void TrackError(Exception exception);
        void TrackErrorOnce(Exception exception);
        string GetAppVersion();
    }
}
