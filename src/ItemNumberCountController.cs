/*
 * Shows how many of one consumable item the player holds, and switches between a count display and
 * a price display. The type string picks which ItemPref getter is read, compared without regard to
 * case. The refresh runs on Start, on every OnEnable, and whenever another object calls
 * UpdateNumberCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemNumberCountController : MonoBehaviour
{
    public string type;

    // Use this for initialization
    void Start ()
    {
        UpdateNumberCount ();
    }

    void OnEnable ()
    {
        UpdateNumberCount ();
    }

    public void UpdateNumberCount ()
    {
        Transform priceLayout = transform.Find ("PriceLayout");
        Transform number = transform.Find ("Number");
        Text numberCount = number.GetComponentInChildren<Text> ();

        //Update number count
        int count = 0;

        // A type that matches none of the four names leaves count at 0, so the price layout is
        // shown.
        if (type.Equals ("health", System.StringComparison.OrdinalIgnoreCase))
        {
            count = ItemPref.getHealthItem ();
        }
        else if (type.Equals ("superdamage", System.StringComparison.OrdinalIgnoreCase))
        {

            count = ItemPref.getSuperDamageItem ();
        }
        else if (type.Equals ("shield", System.StringComparison.OrdinalIgnoreCase))
        {

            count = ItemPref.getShieldItem ();
        }
        else if (type.Equals ("freeze", System.StringComparison.OrdinalIgnoreCase))
        {
            count = ItemPref.getFreezeItem ();
        }

        numberCount.text = count.ToString ();

        // Example: a count of 3 hides PriceLayout and shows Number reading "3"; a count of 0 shows
        // PriceLayout and hides Number.
        if (count > 0)
        {
            priceLayout.gameObject.SetActive (false);
            number.gameObject.SetActive (true);
        }
        else
        {
            priceLayout.gameObject.SetActive (true);
            number.gameObject.SetActive (false);
        }

    }
}
