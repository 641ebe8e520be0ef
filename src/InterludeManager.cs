/*
 * A panel component that hides its own GameObject when closed.
 */
using UnityEngine;
using UnityEngine.UI;
using Yishimu;

public class InterludeManager : MonoBehaviour
{
    private void ClosePanel()
    {
        gameObject.SetActive(false);
    }
}
