// Stand-in for the store plug-in's Product (UnityEngine.Purchasing).
namespace UnityEngine.Purchasing
{
    public sealed class Product
    {
        public Product(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }
}
