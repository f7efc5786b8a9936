/*
 * Asks the shared scene loader to load SceneName when any 3D collider enters this trigger, with no
 * tag check.
 */
using UnityEngine;

namespace Belranix.SceneLoader
{
    public class bl_TriggerLoad : MonoBehaviour
    {
        public string SceneName;

        private void OnTriggerEnter(Collider other)
        {
            bl_SceneLoaderUtils.GetLoader.LoadLevel(SceneName);
        }
    }
}
