// Stand-in for Unity IAP's IAppleExtensions: restoring an Apple account's earlier purchases.
using System;

namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
