using UnityEngine;

/// <summary>
/// The game's scene helpers. Unity's SceneManager is written out in full here.
/// </summary>
public static class SceneManager
{
    public static void freeMemory()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public static void startMenu()
    {
        freeMemory();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Start Menu");
    }

    public static void resetCurrentScene()
    {
        freeMemory();
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
