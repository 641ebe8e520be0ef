/*
 * Cycles the Image's sprite through lights, moving one frame each time more than speed seconds
 * have built up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LightLinkCon : MonoBehaviour
{
    public List<Sprite> lights = new List<Sprite>();
    public List<Sprite> lightsBG = new List<Sprite>();
    public float speed=0.15f;
    private int index;
    private float time;

    private int index2;
    private float time2;

    void Update()
    {
        time += Time.deltaTime;

        
        if (time > speed)
        {
            // Shows lights[index] and then advances, wrapping to 0 after the last sprite. With 3
            // sprites the order is 0, 1, 2, 0, so the list needs at least one sprite.
            if (index < lights.Count-1)
            {
                gameObject.GetComponent<Image>().sprite = lights[index];
                index++;
            }
            else
            {
                gameObject.GetComponent<Image>().sprite = lights[index];
                index=0;
            }
            time = 0;
        }
    }
}
