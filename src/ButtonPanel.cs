/*
 * Snaps a horizontal ScrollRect on the same GameObject to the nearest of eight evenly spaced stops
 * after each drag. Start fills the stop list, and OnEndDrag reads the current position and moves
 * the ScrollRect to the closest stop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ButtonPanel : MonoBehaviour, IEndDragHandler
{
    ScrollRect scrollRect;
    List<float> countList = new List<float>();
    int count = 8;

    void Start()
    {
        scrollRect = GetComponent<ScrollRect>();

        // Float division gives stops 0, 1/7, 2/7 … 1, so 8 stops including both ends.
        for (float a = 0; a < count; a++)
        {
            countList.Add(a / (count - 1));
            print(countList[(int)a]);
        }
    }

    void Update()
    {

    }
    public void OnEndDrag(PointerEventData eventData)
    {
        float nowHorizontalValue = scrollRect.horizontalNormalizedPosition;
        int nowIndex = 0;
        float nearestDistance = Mathf.Abs(countList[nowIndex] - nowHorizontalValue);
        // Linear nearest-stop search. For example, position 0.2 is 0.057 from 1/7 and 0.086 from
        // 2/7, so it snaps to 1/7.
        for (int i = 1; i < countList.Count; i++)
        {
            float distance = Mathf.Abs(countList[i] - nowHorizontalValue);
            if (distance < nearestDistance)
            {
                nowIndex = i;
                nearestDistance = distance;
            }
        }
        scrollRect.horizontalNormalizedPosition = countList[nowIndex];
    }
}
