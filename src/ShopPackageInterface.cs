using UnityEngine;

/// <summary>
/// A package asset of the package shop, loaded from Resources as "script_" + bundleName.
/// </summary>
public abstract class ShopPackageInterface : ScriptableObject
{
    public abstract string oldPrice();
    public abstract string newPrice();
    public abstract int sale();
    public abstract bool isAvailableToBuy();
    public abstract void buyPackage();
    public abstract ShopPackageFunction.ShopPackageInfo globalInfo();
}
