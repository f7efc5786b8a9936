/*
 * Replaces every open scene with the scene named in SceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    public string SceneName;

    public void Load()
    {
        SceneManager.LoadScene(SceneName, LoadSceneMode.Single);
    }
}
