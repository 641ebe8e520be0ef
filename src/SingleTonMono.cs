using UnityEngine;

namespace Yishimu
{
    /// <summary>
    /// The scene's component of type T, active or not; without one, a new object carrying one.
    /// Lanvifen.SingleTonMono derives from this, so both names give the same component.
    /// </summary>
    public class SingleTonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>(true);
                }
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }
    }
}
