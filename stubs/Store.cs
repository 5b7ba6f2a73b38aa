// Stand-in for the app store's billing (not rebuilt): no store is reached. Every purchase answers
// unpaid; only a test's own call may set Paid.
using System;

namespace UnityEngine.Purchasing
{
    public static class Store
    {
        public static bool Paid;

        public static void Buy(string productId, Action<bool> onResult)
        {
            Debug.Log("Store: " + productId + (Paid ? " paid" : " not paid"));
            onResult(Paid);
        }
    }
}
