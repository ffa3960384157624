/*
 * Declares only Stop, which halts the audio functions.
 */
namespace VoiceTools.Core.Services.Interfaces
{
    public interface IAudioFunctionsService
    {
        void Stop();
    }
}
