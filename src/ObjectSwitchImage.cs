using UnityEngine;
using UnityEngine.UI;

// Switches its Image between two sprites (the normal and the enemy look).
public class ObjectSwitchImage : MonoBehaviour
{
    public Sprite image1;
    public Sprite image2;

    public void type1() {
        GetComponent<Image>().sprite = image1;
    }

    public void type2() {
        GetComponent<Image>().sprite = image2;
    }
}
