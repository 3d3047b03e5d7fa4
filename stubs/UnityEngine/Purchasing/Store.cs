// Stand-in for the app store behind the store plug-in. It answers unpaid; only a test's own call
// to Pays makes it pay. It keeps what was asked of it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public sealed class Store : IExtensionProvider, IAppleExtensions
    {
        internal static readonly Store Extensions = new Store();

        /// <summary>
        /// Whether a purchase succeeds; false unless a test sets it.
        /// </summary>
        public static bool Pays { get; set; }

        /// <summary>
        /// Product ids asked for, in order.
        /// </summary>
        public static readonly List<string> Requests = new List<string>();

        public static int RestoreRequests { get; private set; }

        internal static bool Buy(Product product)
        {
            Requests.Add(product.id);
            return Pays;
        }

        public T GetExtension<T>() where T : class
        {
            return this as T;
        }

        /// <summary>
        /// Nothing was bought here, so the restore answers that it failed.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            RestoreRequests++;
            callback(false);
        }
    }
}
