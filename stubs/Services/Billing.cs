// Stand-in for the in-app purchase service and the analytics service. A purchase is recorded and
// never completes, so the game stays unpaid: only a test's own call to SetAmountOfOwnedProduct
// makes a product owned.
using System.Collections.Generic;
using Assets.AssetStore.SimpleIAP;

namespace Assets.AssetStore.SimpleIAP
{
    public class ProductInfo
    {
        public string ID;
    }
}

namespace Common.Managers.IAP
{
    public static class RemoveAdsIAPProduct
    {
        public static ProductInfo productInfo = new ProductInfo { ID = "remove_ads" };
    }

    public class SimpleIAPManager : Manager
    {
        public readonly List<ProductInfo> requestedProducts = new List<ProductInfo>();
        private readonly Dictionary<string, int> ownedProducts = new Dictionary<string, int>();

        public void BuyProduct(ProductInfo product)
        {
            requestedProducts.Add(product);
        }

        public void RestorePurchases()
        {
        }

        public int AmountOfOwnedProduct(string id)
        {
            return ownedProducts.TryGetValue(id, out var amount) ? amount : 0;
        }

        public void SetAmountOfOwnedProduct(string id, int amount)
        {
            ownedProducts[id] = amount;
        }
    }
}

namespace Common.Managers
{
    public class StatsManager : Manager
    {
        public int removeAdsClicks;

        public void RemoveAdsClicked()
        {
            removeAdsClicks++;
        }
    }
}
