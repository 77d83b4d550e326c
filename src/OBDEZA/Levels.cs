/*
 * Static wrappers that pass scene loading and scene queries straight to Unity's Application class,
 * by name or build index, either synchronously, asynchronously or additively.
 */
using UnityEngine;

namespace OBDEZA
{
    public class Levels
    {
        /// <summary>
        /// Holds no state, since every member is static.
        /// </summary>
        public Levels()
        {
        }

        public static void LoadLevel(string name)
        {
            Application.LoadLevel(name);
        }
        /// <summary>
        /// idx is a build-settings index.
        /// </summary>
        public static void LoadLevel(int idx)
        {
            Application.LoadLevel(idx);
        }

        /// <summary>
        /// Callers can poll or yield on the returned AsyncOperation until the scene finishes
        /// loading.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Application.LoadLevelAsync(name);
        }
        public static AsyncOperation LoadLevelAsync(int idx)
        {
            return Application.LoadLevelAsync(idx);
        }
        
        /// <summary>
        /// Additive loading keeps the scenes that are already loaded.
        /// </summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            return Application.LoadLevelAdditiveAsync(name);
        }
        public static AsyncOperation LoadLevelAdditiveAsync(int idx)
        {
            return Application.LoadLevelAdditiveAsync(idx);
        }

        public static string activeLevelName
        {
            get
            {
                return Application.loadedLevelName;
            }
        }

        public static int activeLevel
        {
            get
            {
                return Application.loadedLevel;
            }
        }

        /// <summary>
        /// Valid idx values run from 0 to levelCount - 1.
        /// </summary>
        public static int levelCount
        {
            get
            {
                return Application.levelCount;
            }
        }
    }
}
