/*
 * Runs the first-time character setup: choosing sex, entering or randomly generating a nickname,
 * and validating it. OnComplete runs its checks in a fixed order and shows only the first failing
 * message. On success it writes name and sex to user row 1, sets PlayerPrefs "firstPanel" to 1,
 * hides itself, sets the head sprites for the chosen sex, and reruns MainControl.Start. The length
 * rule uses StrLength, which counts wide characters as two.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Yishimu;

public class FirstPanel : MonoBehaviour
{
    public Image boyImage;
    public Image girlImage;
    public Text nameText;
    public Text errorText;
    public GameObject errorPanel;
    /// <summary>
    /// -1 means no choice yet. BoyButton sets 0 and GirlButton sets 1.
    /// </summary>
    int sex = -1;
    int firstNameIndex = -1;
    int secondNameIndex = -1;
    // Use this for initialization 
    void Start()
    {
        // The main head image stays hidden until setup completes.
        MainControl.Instance.headImage.gameObject.SetActive(false);
        print(SingleTon<JsonDataManager>.Instance.nameData[0].secondName);
    }
    //选择男
    public void BoyButton()
    {
        if (sex != 0)
        {
            boyImage.gameObject.SetActive(false);
            girlImage.gameObject.SetActive(true);
            sex = 0;
        }
    }
    //选择女
    public void GirlButton()
    {
        if (sex != 1)
        {
            boyImage.gameObject.SetActive(true);
            girlImage.gameObject.SetActive(false);
            sex = 1;
        }
    }
    //判断信息是否正确
    public void OnComplete()
    {
        // The limits are 4 to 12 in StrLength units, which is 2–6 double-counted characters or
        // 4–12 single-byte ones.
        if (StrLength(nameText.text) == 0)
        {
            errorPanel.SetActive(true);
            errorText.text = "昵称不能为空";
        }
        else if (StrLength(nameText.text) < 4)
        {
            errorPanel.SetActive(true);
            errorText.text = "昵称称过短\r\n请输入2-6个汉字或4-12个英文字符";
        }
        else if (StrLength(nameText.text) > 12)
        {
            errorPanel.SetActive(true);
            errorText.text = "角色名称过长\r\n请输入2-6个汉字或4-12个英文字符";
        }
        else if (sex == -1)
        {
            errorPanel.SetActive(true);
            errorText.text = "请选择一个头像";
        }
        else if (nameText.text.Contains(" "))
        {
            errorPanel.SetActive(true);
            errorText.text = "昵称不符合规范";
        }
        else if (SingleTon<SensitiveWordManager>.Instance.CheckSensitiveword(nameText.text))
        {
            errorPanel.SetActive(true);
            // The name field is overwritten with a fixed phrase when the sensitive-word check
            // matches.
            nameText.text = "和谐社会好！";
            errorText.text = "昵称不和谐";
        }
        else
        {
            // Only the user row with id 1 is updated.
            SingleTon<DBManager>.Instance.db.UpdateValues("user", new string[] { "name", "sex" }, new string[] { nameText.text, sex.ToString() }, "id", "=", "1");
            PlayerPrefs.SetInt("firstPanel", 1);
            this.gameObject.SetActive(false);
            MainControl.Instance.headImage.gameObject.SetActive(true);
            if (sex == 0)
            {
                MainControl.Instance.headImage.sprite = Resources.Load<Sprite>("Textures/Main/boy");
                MainControl.Instance.userHeadImage.sprite = Resources.Load<Sprite>("Textures/Main/boy");
            }
            else if (sex == 1)
            {
                MainControl.Instance.headImage.sprite = Resources.Load<Sprite>("Textures/Main/girl");
                MainControl.Instance.userHeadImage.sprite = Resources.Load<Sprite>("Textures/Main/girl");
            }
            // MainControl.Start is called again so it picks up the new name and head.
            MainControl.Instance.Start();

        }
    }

    public void Change()
    {
        string name = nameText.text;
        // Removes every space from the current text.
        nameText.text = name.Replace(" ", string.Empty);
        print(name.Replace(" ", string.Empty));
    }

    int StrLength(string str)
    {
        int length = 0;

        for (int i = 0; i < str.Length; i++)
        {
            // A character whose Encoding.Default bytes exceed one counts 2, otherwise 1. For
            // example, two such characters give 4, and "abcd" gives 4.
            byte[] byte_len = System.Text.Encoding.Default.GetBytes(str.Substring(i, 1));
            if (byte_len.Length > 1)
                length += 2;
            else
                length += 1;
        }
        return length;
    }

    //关闭错误的窗口
    public void CloseError()
    {
        errorPanel.SetActive(false);
    }

    public void RangeName()
    {
        // firstNameIndex and secondNameIndex are drawn separately and can match. nameData must hold at least one entry,
        // because Random.Range(0, 0) returns 0.
        firstNameIndex = Random.Range(0, SingleTon<JsonDataManager>.Instance.nameData.Count);
        secondNameIndex = Random.Range(0, SingleTon<JsonDataManager>.Instance.nameData.Count);
        // Writes through the parent InputField, so the field and nameText both show the generated
        // name.
        nameText.transform.parent.GetComponent<InputField>().text =
            SingleTon<JsonDataManager>.Instance.nameData[firstNameIndex].firstName + "的" + SingleTon<JsonDataManager>.Instance.nameData[secondNameIndex].secondName;
    }

}
