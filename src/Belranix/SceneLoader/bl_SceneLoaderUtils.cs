using UnityEngine;

namespace Belranix.SceneLoader
{
    public static class bl_SceneLoaderUtils
    {
        /// <summary>
        /// The scene loader of the open scene.
        /// </summary>
        public static bl_SceneLoader GetLoader
        {
            get
            {
                return Object.FindObjectOfType<bl_SceneLoader>();
            }
        }
    }
}
