/*
 * BuyCoins asks Store for the product "coins_pack_" plus the index. Only when the store reports a
 * paid purchase does it pass that same index to onPurchaseComplete, and only if a handler is set.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace MineTo
{
    public class Purchaser : MonoBehaviour
    {
        public static Purchaser instance;
        public Action<int> onPurchaseComplete;

        void Awake()
        {
            instance = this;
        }

        // Buys coin pack 0, 1 or 2; only a paid purchase completes.
        public void BuyCoins(int index)
        {
            Store.Buy("coins_pack_" + index, delegate(bool paid)
            {
                if (paid && onPurchaseComplete != null)
                {
                    onPurchaseComplete(index);
                }
            });
        }
    }
}
