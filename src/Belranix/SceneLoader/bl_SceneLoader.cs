/*
 * Loads a named scene in Single mode, replacing every open scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Belranix.SceneLoader
{
    public class bl_SceneLoader : MonoBehaviour
    {
        public void LoadLevel(string sceneName)
        {
            SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
        }
    }
}
