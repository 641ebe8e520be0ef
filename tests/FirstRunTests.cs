/*
 * Checks the first-run panel: a chosen name and head are saved to the user row and read back after
 * a restart. Complete refuses each faulty name with its own message and saves nothing. The output
 * printed by Scene.Play is checked for the panel's shown and closed lines.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Y = Yishimu;

public class FirstRunTests
{
    [Fact]
    public void RandomNameAndBoyAreSavedToUserRowAndReadBackAfterRestart()
    {
        Scene.Fresh();
        GameScene s = Scene.Start();
        string text = Scene.Play("R\nwait 0.5\nRandomName\nBoy\nComplete");
        Assert.Contains("first-run panel: shown", text);
        string name = s.firstPanel.nameText.text;
        Assert.Contains("name: " + name, text);
        // A random name is one of nameData's first names followed by 的.
        Assert.Contains(Y.SingleTon<JsonDataManager>.Instance.nameData, n => name.StartsWith(n.firstName + "的"));
        Assert.Contains("first-run panel: closed", text);
        Assert.False(s.firstPanel.errorPanel.activeSelf);
        Assert.Equal("boy", s.mainControl.headImage.sprite.name);

        Scene.Restart();
        s = Scene.Start();
        Scene.Play("R\nwait 0.5");
        Assert.Equal(name, Y.SingleTon<UserManager>.Instance.vo.name);
        // Boy is saved as sex 0; the second test shows Girl saved as 1.
        Assert.Equal(0, Y.SingleTon<UserManager>.Instance.vo.sex);
        Assert.False(s.firstPanel.gameObject.activeSelf);
        Assert.Equal("boy", s.mainControl.userHeadImage.sprite.name);
    }

    [Fact]
    public void CompleteRefusesEachFaultyEntryWithItsMessageAndSavesNothing()
    {
        Scene.Fresh();
        GameScene s = Scene.Start();
        Scene.Play("R\nwait 0.5");
        // The cases run in order. Names must be 2-6 Chinese or 4-12 English characters, so 3
        // letters, 1 character, 13 letters and 7 characters each fail. A valid name with no head
        // chosen fails next.
        string[][] cases =
        {
            new[] { "", "昵称不能为空" },
            new[] { "abc", "昵称称过短\r\n请输入2-6个汉字或4-12个英文字符" },
            new[] { "王", "昵称称过短\r\n请输入2-6个汉字或4-12个英文字符" },
            new[] { "abcdefghijklm", "角色名称过长\r\n请输入2-6个汉字或4-12个英文字符" },
            new[] { "一二三四五六七", "角色名称过长\r\n请输入2-6个汉字或4-12个英文字符" },
            new[] { "小明同学", "请选择一个头像" },
            new[] { "我是管理员", "昵称不和谐" },
            new[] { "TheAdmin", "昵称不和谐" },
        };
        foreach (string[] c in cases)
        {
            // Girl is picked only here, so the last two cases fail on the word check alone, and
            // the head stays chosen for the final save.
            if (c[0] == "我是管理员") Scene.Play("Girl");
            Scene.Play("type NameInput " + c[0] + "\nComplete");
            Assert.True(s.firstPanel.errorPanel.activeSelf, c[0]);
            Assert.Equal(c[1], s.firstPanel.errorText.text);
            Scene.Play("CloseError");
        }
        Assert.Equal("和谐社会好！", s.firstPanel.nameText.text);
        Assert.True(s.firstPanel.gameObject.activeSelf);
        Assert.False(PlayerPrefs.HasKey("firstPanel"));
        Assert.Equal("", StartUpHelp.Saved().name);

        // Once typing ends, as the field reports it, the spaces are dropped, and the name is taken.
        Scene.Play("type NameInput 小 明");
        InputField input = s.firstPanel.nameText.transform.parent.GetComponent<InputField>();
        input.onEndEdit.Invoke(input.text);
        Assert.Equal("小明", s.firstPanel.nameText.text);
        Scene.Play("Complete");
        Assert.Equal("小明", StartUpHelp.Saved().name);
        Assert.Equal(1, StartUpHelp.Saved().sex);
    }
}
