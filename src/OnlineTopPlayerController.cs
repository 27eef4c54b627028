using UnityEngine;

/// <summary>
/// The top players panel of the lobby; only its gameObject is shown.
/// </summary>
public class OnlineTopPlayerController : MonoBehaviour
{
}
