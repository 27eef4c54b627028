/*
 * Tracks whether a token from order has changed since it was last acknowledged.
 */
using System;
using UnityEngine;

public class OrderPreference
{
    string name;
    Func<string> order;
    public OrderPreference(Func<string> o , string name)
    {
        this.order = o;
        this.name = name;
    }

    public bool hasNew()
    {
        var o = this.order();
        // True when nothing was stored yet or the stored token differs from the current one.
        if(! PlayerPrefs.HasKey(this.name) || ! PlayerPrefs.GetString(this.name).Equals(o))
        {
            return true;
        }

        return false;
    }

    public void Renew()
    {
        // order() is called again here, so the token saved is the one current at Renew, and hasNew
        // stays false until order() returns a different value.
        PlayerPrefs.SetString(this.name, this.order());
        PlayerPrefs.Save();
    }
}
