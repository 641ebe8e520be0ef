/*
 * Switches STATE_DEFINE.State to STATE_MISSION on each frame the left mouse button is held.
 */
using UnityEngine;

public class MainGameCon : MonoBehaviour {

    void Update() {
        if (Input.GetMouseButton(0)) {
            STATE_DEFINE.State = STATE_DEFINE.STATE_MISSION;
        }
    }
}
