/// <summary>
/// Currency of a server product's price.
/// </summary>
public enum CurrencyType
{
    none = 0,
    coins = 1,
    chips = 2
}
