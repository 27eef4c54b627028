/// <summary>
/// Whether the coin pack of an id has been bought once (a saved flag per id).
/// </summary>
public static class ShopCoinFirstBuyController
{
    public static bool isIDHadBought(int id)
    {
        return new GameBooleanPreference("ShopCoinFirstBuy_" + id).getValue();
    }
}
