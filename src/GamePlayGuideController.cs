using UnityEngine;

/// <summary>
/// inGuide is set while a gameplay tutorial runs.
/// </summary>
public class GamePlayGuideController : MonoBehaviour
{
    public static bool inGuide;
}
