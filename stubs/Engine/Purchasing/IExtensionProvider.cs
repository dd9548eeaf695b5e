// Stand-in for Unity IAP's IExtensionProvider: store-specific extensions of the initialised store.
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }
}
