/*
 * Caches an integer produced by valueFunction in PlayerPrefs, together with the order token that
 * was current when it was computed. getValue runs valueFunction again only when the value is
 * missing or orderFunction returns a different token.
 */
using System;
using UnityEngine;

public class OrderIntegerPreference
{
    Func<int> valueFunction;
    Func<string> orderFunction;

    string name;
    string valueName;
    string orderName;
    int defaultValue;

    public OrderIntegerPreference(Func<int> value, Func<string> order, string name, int defaultValue)
    {
        this.valueFunction = value;
        this.orderFunction = order;
        this.name = name;
        this.defaultValue = defaultValue;
        // The name itself is used only to build these two keys.
        this.valueName = name + "value";
        this.orderName = name + "order";
    }

    public int getValue()
    {
        var newOrder = this.orderFunction();
        // Example: if the stored token is "b" and orderFunction now returns "a", valueFunction
        // runs and both keys are overwritten; later calls returning "a" reuse the cached value.
        if(! PlayerPrefs.HasKey(this.valueName) || ! PlayerPrefs.GetString(this.orderName).Equals(newOrder))
        {
            UpdateValue(valueFunction(), newOrder);
        }
        return PlayerPrefs.GetInt(this.valueName, this.defaultValue);
    }

    private void UpdateValue(int value,string order)
    {
        PlayerPrefs.SetInt(this.valueName, value);
        PlayerPrefs.SetString(this.orderName, order);
        PlayerPrefs.Save();
    }
}
