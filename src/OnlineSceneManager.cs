/*
 * Static helpers that each load one named Unity scene, after first calling the unqualified
 * SceneManager.freeMemory in every case.
 */
using UnityEngine.SceneManagement;

public static class OnlineSceneManager 
{
        public static void loadSelectMode() {
                // The next line spells out the full namespace so that Unity's SceneManager is kept
                // apart from the SceneManager whose freeMemory is called here.
                SceneManager.freeMemory();
                UnityEngine.SceneManagement.SceneManager.LoadScene("Select Play Mode");
        }

        public static void loadLoading() {
                SceneManager.freeMemory();
                UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        }

        public static void loadCountdown() {
                SceneManager.freeMemory();
                UnityEngine.SceneManagement.SceneManager.LoadScene("Countdown");
        }

        public static void loadSurvival() {
                SceneManager.freeMemory();
                UnityEngine.SceneManagement.SceneManager.LoadScene("Survival");
        }

}
