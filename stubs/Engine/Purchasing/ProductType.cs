// Stand-in for Unity IAP's ProductType: whether a product can be bought again.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }
}
