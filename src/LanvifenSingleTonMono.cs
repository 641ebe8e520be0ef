using UnityEngine;

namespace Lanvifen
{
    /// <summary>The same singleton as Yishimu.SingleTonMono, under the name some scripts use.</summary>
    public class SingleTonMono<T> : Yishimu.SingleTonMono<T> where T : MonoBehaviour
    {
    }
}
