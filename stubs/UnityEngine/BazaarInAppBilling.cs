// Stand-in for the Bazaar in-app billing store asset: Bazaar is not installed here, so it answers unpaid.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

namespace BazaarInAppBilling
{
    public class Purchase
    {
        public string productId;
    }

    public class StoreHandler
    {
        public static readonly StoreHandler instance = new StoreHandler();
        const int NotInstalled = 2;
        const string NotInstalledMessage = "Bazaar is not installed";

        /// <summary>Only a test's own call sets this: the next purchase is then paid.</summary>
        internal bool paid;

        public void InitializeBillingService(Action<int, string> onFailure, Action onSuccess) => onFailure(NotInstalled, NotInstalledMessage);

        public void Purchase(int productIndex, Action<int, string> onFailure, Action<Purchase, int> onSuccess)
        {
            if (!paid)
            {
                onFailure(NotInstalled, NotInstalledMessage);
                return;
            }
            paid = false;
            onSuccess(new Purchase { productId = "product_" + productIndex }, productIndex);
        }
    }
}
