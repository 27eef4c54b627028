/// <summary>
/// Counts of the four power-up items, kept in PlayerPrefs.
/// </summary>
public static class ItemPref
{
    /// <summary>
    /// Each item has its own key; two items given the same key would read and write one shared
    /// count.
    /// </summary>
    static GameIntegerPreference health = new GameIntegerPreference("IP.health", 0);
    static GameIntegerPreference superDamage = new GameIntegerPreference("IP.superDamage", 0);
    static GameIntegerPreference shield = new GameIntegerPreference("IP.shield", 0);
    static GameIntegerPreference freeze = new GameIntegerPreference("IP.freeze", 0);

    public static int getHealthItem() { return health.getValue(); }
    /// <summary>
    /// A negative value lowers the count: with 2 saved, addHealthItem(-1) stores 1. The three
    /// adders below work the same way.
    /// </summary>
    public static void addHealthItem(int value) { health.setValue(health.getValue() + value); }

    public static int getSuperDamageItem() { return superDamage.getValue(); }
    public static void addSuperDamageItem(int value) { superDamage.setValue(superDamage.getValue() + value); }

    public static int getShieldItem() { return shield.getValue(); }
    public static void addShieldItem(int value) { shield.setValue(shield.getValue() + value); }

    public static int getFreezeItem() { return freeze.getValue(); }
    public static void addFreezeItem(int value) { freeze.setValue(freeze.getValue() + value); }
}
