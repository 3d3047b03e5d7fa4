// Stand-in for the store plug-in's IAPButton (UnityEngine.Purchasing): a press asks the store for
// the product and, when the store pays, runs onPurchaseComplete.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public sealed class IAPButton : MonoBehaviour
    {
        public string productId;
        public UnityEvent<Product> onPurchaseComplete = new UnityEvent<Product>();

        void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(Purchase);
            }
        }

        private void Purchase()
        {
            Product product = new Product(productId);
            if (Store.Buy(product))
            {
                onPurchaseComplete.Invoke(product);
            }
        }

        /// <summary>
        /// The store's manager, through which the platform's extensions are reached.
        /// </summary>
        public sealed class IAPButtonStoreManager
        {
            public static readonly IAPButtonStoreManager Instance = new IAPButtonStoreManager();

            public IExtensionProvider ExtensionProvider
            {
                get { return Store.Extensions; }
            }
        }
    }
}
