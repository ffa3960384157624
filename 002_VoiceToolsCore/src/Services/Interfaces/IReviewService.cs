/*
 * Store review prompt, the review page, and a record of successful events.
 */
using System.Threading.Tasks;

namespace VoiceTools.Core.Services.Interfaces
{
    public interface IReviewService
    {
        Task PromptForReviewIfAppropriateAsync();
        void OpenReviewPage();
        void RecordSuccessfulEvent();
    }
}
