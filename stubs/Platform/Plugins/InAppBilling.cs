// Stand-in for Plugin.InAppBilling (store billing is not rebuilt): it connects, knows the app's
// products with a price from its own catalogue, holds no purchase, and every purchase ends unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    public enum PurchaseState
    {
        Unknown,
        PurchasedSuccessfully,
        Restored,
        PaymentPending,
        Pending
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public PurchaseState State { get; set; }
        public DateTime TransactionDateUtc { get; set; }
        public bool IsAcknowledged { get; set; }
        public string PurchaseToken { get; set; }
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync();
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType);
        Task<bool> AcknowledgePurchaseAsync(string purchaseToken);
    }

    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; set; } = new InAppBillingImplementation();
    }

    public class InAppBillingImplementation : IInAppBilling
    {
        private static readonly Dictionary<string, (ItemType Type, string Price)> _catalogue = new Dictionary<string, (ItemType, string)>
        {
            // Prices are fixed dollar strings here, whereas the store gives each product's price
            // in the user's currency and format.
            ["remove_adverts"] = (ItemType.InAppPurchase, "$1.99"),
            ["remove_adverts_yearly"] = (ItemType.Subscription, "$0.99"),
        };

        public Task<bool> ConnectAsync() => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
            Task.FromResult(Enumerable.Empty<InAppBillingPurchase>());

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
            Task.FromResult(productIds.Where(id => _catalogue.TryGetValue(id, out var item) && item.Type == itemType)
                .Select(id => new InAppBillingProduct { ProductId = id, LocalizedPrice = _catalogue[id].Price }).ToList().AsEnumerable());

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            Console.WriteLine($"Billing: purchase of {productId} was not paid");
            return Task.FromResult<InAppBillingPurchase>(null);
        }

        /// <summary>
        /// This is always false here, whereas the plugin asks the store to acknowledge the
        /// purchase.
        /// </summary>
        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken) => Task.FromResult(false);
    }
}
