using System;

/// <summary>
/// Prices and sale percents of the nine packages; the index is the packageID of
/// ShopItemPackagesPref.items (0-4 weapons, 5-8 coins and items). The server's answers are kept in
/// the preferences, then callback redraws the cards.
/// </summary>
public static class ShopPackageFunction
{
    public class ShopPackageInfo
    {
        public string priceOriginalPlists;
        public GameFloatPreference priceShop;
        public GameIntegerPreference sale;
    }

    public static ShopPackageInfo[] itemsList = new ShopPackageInfo[]
    {
        info(0, "9.99", 4.99f, 50),
        info(1, "9.99", 4.99f, 50),
        info(2, "9.99", 4.99f, 50),
        info(3, "9.99", 4.99f, 50),
        info(4, "9.99", 4.99f, 50),
        info(5, "19.99", 9.99f, 50),
        info(6, "19.99", 9.99f, 50),
        info(7, "19.99", 9.99f, 50),
        info(8, "19.99", 9.99f, 50),
    };

    public static Action callback = () => { };

    static ShopPackageFunction()
    {
        GlobalCoinFunction.requestShopPackageValue(prices =>
        {
            for (int i = 0; i < prices.Length; i++)
            {
                itemsList[i].priceShop.setValue(prices[i]);
            }
            callback();
        });
        GlobalFunction.requestSale(sales =>
        {
            for (int i = 0; i < sales.Length; i++)
            {
                itemsList[i].sale.setValue(sales[i]);
            }
            callback();
        });
    }

    static ShopPackageInfo info(int id, string originalPrice, float shopPrice, int sale)
    {
        return new ShopPackageInfo
        {
            priceOriginalPlists = originalPrice,
            priceShop = new GameFloatPreference("SPF.price" + id, shopPrice),
            sale = new GameIntegerPreference("SPF.sale" + id, sale)
        };
    }
}
