// Stand-in for the store plug-in's IExtensionProvider (UnityEngine.Purchasing).
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : class;
    }
}
