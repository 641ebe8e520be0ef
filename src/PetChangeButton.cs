/*
 * Passes this card's name, parsed as a pet ID, to PetChangePanel.OnClick.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvifen;

public class PetChangeButton : MonoBehaviour
{
    public PetChangeButton()
    {
    }

    public void Click()
    {
        SingleTonMono<PetChangePanel>.Instance.OnClick(int.Parse(this.gameObject.name));
    }
}
