/*
 * Supplies text to read; Reset restarts the reminder count.
 */
namespace VoiceTools.Core.Services.Interfaces
{
    public interface IPhraseService
    {
        string GetText();
        void Reset();
    }
}
