// Stand-in for the store plug-in's IAppleExtensions (UnityEngine.Purchasing).
using System;

namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
