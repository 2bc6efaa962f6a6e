// Stand-in for the Plugin.InAppBilling plug-in (the app store). It connects and answers unpaid:
// a purchase returns no paid purchase and the owned list is empty. Only a test's own call to
// SetOwned marks a product as bought; nothing in the game or the host calls it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase
    }

    public enum PurchaseState
    {
        Purchased,
        Restored
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public PurchaseState State { get; set; }
        public string PurchaseToken { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
    }

    public interface IInAppBilling
    {
        bool InTestingMode { get; set; }
        Task<bool> ConnectAsync(bool enablePendingPurchases);
        Task DisconnectAsync();
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<bool> AcknowledgePurchaseAsync(string purchaseToken);
    }

    public static class CrossInAppBilling
    {
        static readonly Lazy<Store> current = new Lazy<Store>(() => new Store());

        public static IInAppBilling Current => current.Value;

        /// <summary>For tests only: marks a product as bought (or not) in this process's store.</summary>
        public static void SetOwned(string productId, bool owned)
        {
            if (owned)
                current.Value.Owned.Add(productId);
            else
                current.Value.Owned.Remove(productId);
        }
    }

    class Store : IInAppBilling
    {
        public readonly HashSet<string> Owned = new HashSet<string>();

        public bool InTestingMode { get; set; }

        public Task<bool> ConnectAsync(bool enablePendingPurchases) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            InAppBillingPurchase purchase = null;
            if (Owned.Contains(productId))
                purchase = new InAppBillingPurchase { ProductId = productId, State = PurchaseState.Purchased, PurchaseToken = "token:" + productId };
            return Task.FromResult(purchase);
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
            Task.FromResult(Owned.Select(p => new InAppBillingPurchase { ProductId = p, State = PurchaseState.Purchased, PurchaseToken = "token:" + p }).ToList().AsEnumerable());

        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken) => Task.FromResult(true);
    }
}
