// Stand-in for the app store's billing service: every purchase answers unpaid. Only a test's own
// call to ApproveNextPurchase makes the next purchase succeed.
using System;

namespace UnityEngine.Purchasing
{
    public static class AppStore
    {
        static bool s_ApproveNext;

        /// <summary>For tests only: the next purchase is paid.</summary>
        public static void ApproveNextPurchase() { s_ApproveNext = true; }

        public static void Purchase(string productId, Action<bool, string> onResult)
        {
            bool paid = s_ApproveNext;
            s_ApproveNext = false;
            Debug.Log("Purchase " + productId + ": " + (paid ? "paid" : "unpaid"));
            onResult(paid, productId);
        }
    }
}
