/*
 * Reads and writes saved integers and bools through PlayerPrefs, and a key that was never saved
 * reads as 0.
 */
using UnityEngine;

namespace Yishimu
{
    /// <summary>Saved settings over PlayerPrefs; a bool is kept as 1 or 0.</summary>
    public class Utils
    {
        public static int GetInt(string key)
        {
            return PlayerPrefs.GetInt(key, 0);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        /// <summary>
        /// Only a stored 1 reads true, so a missing key or any other number, such as 2 or -1, reads
        /// false.
        /// </summary>
        public static bool GetBool(string key)
        {
            return PlayerPrefs.GetInt(key, 0) == 1;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }
    }
}
