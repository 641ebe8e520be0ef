/*
 * Base class for volume sliders. Its Update calls the subclass's ChangeVolume every frame.
 */
using UnityEngine;

public abstract class VolumnControl : MonoBehaviour 
{
    /// <summary>
    /// 改变音量的大小
    /// </summary>
    public abstract void ChangeVolume();


    private void Update()
    {
        ChangeVolume();
    }


}
