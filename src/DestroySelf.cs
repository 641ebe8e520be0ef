/*
 * Destroys its own GameObject a set number of seconds after Start.
 */
using UnityEngine;

/// <summary>
/// 该脚本用于物体延迟删除自身的作用
/// </summary>
public class DestroySelf : MonoBehaviour
{
    [SerializeField]
    private float time = 1.5f;             //删除等待时间  

    void Start()
    {
        Destroy(gameObject, time);
    }

}
