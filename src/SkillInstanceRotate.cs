/*
 * Spins its object about z at 60 degrees per second.
 */
using UnityEngine;
using Yishimu;

public class SkillInstanceRotate : MonoBehaviour
{
    private float speed = 60.0f;

    void Update()
    {
        this.transform.Rotate(0, 0, speed * Time.deltaTime);
    }
}
