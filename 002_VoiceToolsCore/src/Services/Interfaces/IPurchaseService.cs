/*
 * Advert-removal purchase: price, buying, restoring and the RemoveAdverts flag. InitViewModel
 * calls SilentCheckMonthly and then the purchase prompt once the main page is set.
 */
using System.Threading.Tasks;

namespace VoiceTools.Core.Services.Interfaces
{
    public interface IPurchaseService
    {
        bool RemoveAdverts { get; set; }

        void SilentCheckMonthly();
        Task RestoreAsync();
        Task RemoveAdverts_PurchaseAsync();
        Task<string> RemoveAdverts_PriceAsync();
        Task PromptForPurchaseIfAppropriateAsync();
        Task PromptForPurchaseAsync();
    }
}
