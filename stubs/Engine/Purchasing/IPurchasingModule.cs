// Stand-in for Unity IAP's IPurchasingModule: a store module handed to ConfigurationBuilder.
namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }
}
