/*
 * Component with an empty click handler for a UI button.
 */
using UnityEngine;

public class DrawButton : MonoBehaviour {

    public void ButtonClick()
    {
        
    }
}
