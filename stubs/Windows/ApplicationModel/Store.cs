// Stand-in for the Windows Runtime: Windows.ApplicationModel.Store, a billing stand-in. Every licence
// is inactive and every purchase answers NotPurchased, unless a test calls
// StandIn.Store.MarkPurchased(productId); listings have no prices, nothing is left unfulfilled.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Windows.ApplicationModel.Store
{
    /// <summary>
    /// The platform enum also has AlreadyPurchased (1). Since it is absent here, no purchase can
    /// answer it.
    /// </summary>
    public enum ProductPurchaseStatus { Succeeded = 0, NotFulfilled = 2, NotPurchased = 3 }

    public enum FulfillmentResult { Succeeded = 0 }

    public static class CurrentApp
    {
        public static LicenseInformation LicenseInformation { get; } = new LicenseInformation();

        // The store's screen answers after the tap that asked for it.
        public static async Task<PurchaseResults> RequestProductPurchaseAsync(string productId)
        {
            await Task.Yield();
            var results = new PurchaseResults { Status = ProductPurchaseStatus.NotPurchased };
            if (StandIn.Store.IsPurchased(productId))
                results = new PurchaseResults { Status = ProductPurchaseStatus.Succeeded, TransactionId = Guid.NewGuid() };
            StandIn.Screen.Show("purchase", productId + ": " + results.Status);
            return results;
        }

        public static Task<ListingInformation> LoadListingInformationAsync()
        {
            return Task.FromResult(new ListingInformation());
        }

        public static Task<IReadOnlyList<UnfulfilledConsumable>> GetUnfulfilledConsumablesAsync()
        {
            return Task.FromResult<IReadOnlyList<UnfulfilledConsumable>>(new UnfulfilledConsumable[0]);
        }

        public static Task<FulfillmentResult> ReportConsumableFulfillmentAsync(string productId, Guid transactionId)
        {
            // Ignores both arguments and always succeeds, whereas the platform can answer other
            // results, such as nothing to fulfil.
            return Task.FromResult(FulfillmentResult.Succeeded);
        }
    }

    public sealed class LicenseInformation
    {
        public ProductLicenses ProductLicenses { get; } = new ProductLicenses();
    }

    // Answers a licence for any product id.
    public sealed class ProductLicenses
    {
        /// <summary>
        /// Never throws for an unknown id, whereas the platform's ProductLicenses dictionary holds
        /// only the app's own products.
        /// </summary>
        public ProductLicense this[string productId]
        {
            get { return new ProductLicense { IsActive = StandIn.Store.IsPurchased(productId) }; }
        }
    }

    public sealed class ProductLicense
    {
        public bool IsActive { get; internal set; }
    }

    public sealed class ListingInformation
    {
        public IReadOnlyDictionary<string, ProductListing> ProductListings { get; } = new Dictionary<string, ProductListing>();
    }

    public sealed class ProductListing
    {
        public string FormattedPrice { get; internal set; }
    }

    public sealed class PurchaseResults
    {
        public ProductPurchaseStatus Status { get; internal set; }
        public Guid TransactionId { get; internal set; }
    }

    public sealed class UnfulfilledConsumable
    {
        public string ProductId { get; internal set; }
        public Guid TransactionId { get; internal set; }
    }
}

namespace StandIn
{
    // Test-only: the one way to make a product bought.
    public static class Store
    {
        private static readonly HashSet<string> purchased = new HashSet<string>();

        public static void MarkPurchased(string productId)
        {
            lock (purchased) purchased.Add(productId);
        }

        internal static bool IsPurchased(string productId)
        {
            lock (purchased) return productId != null && purchased.Contains(productId);
        }
    }
}
