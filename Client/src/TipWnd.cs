/*
 * Shows a one-button popup message through a single shared window instance. Create fills in the
 * text and an optional callback and shows the window. Ini then resizes the background to fit the
 * text and moves the button to match. UI_OK plays a sound, runs the callback and destroys the
 * window. While the current instance is marked exclusive, Create returns without showing anything.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TipWnd : GeneralWnd<TipWnd>
{
    public Text m_Comment;
    public Image m_Bg;
    public Image m_OkButton;
    public Text m_OkText;

    private Action m_OkAction;

    protected bool m_Exclusive;

    public TipWnd()
    {
    }

    public void SetExclusive()
    {
        m_Exclusive = true;
    }

	public static void Create(string pMessage, Action clickOKCallBack = null)
	{
        if ((null != g_Self) && (g_Self.m_Exclusive))
        {
            // 已经存在优先的弹出式提示, 直接丢弃. 
            return;
        }

        TipWnd wnd = GeneralWnd<TipWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/TipWnd/TipWnd");
        wnd.m_Comment.text = pMessage;
        wnd.m_OkAction = clickOKCallBack;
        wnd.ObjShow(true);
	}

    protected override void Ini()
    {
        base.Ini();
        // Text taller than two lines grows the background by the extra height, and the button
        // moves down by half of it; with fontSize 20 and preferredHeight 70, offset is 30, the
        // background grows 30 and the button drops 15, while a single line gives a negative offset
        // that shrinks both.
        float offset = m_Comment.preferredHeight - m_Comment.fontSize * 2;
        m_Bg.rectTransform.sizeDelta += new Vector2(0, offset);
        m_OkButton.rectTransform.anchoredPosition += new Vector2(0, -offset / 2);
    }

    public override void RefreshTextSelf()
    {
        base.RefreshTextSelf();
        TalvoviaTool.GetString(m_OkText, 2u);
    }

    public void UI_OK()
	{
        GeneralWnd<AudioManager>.g_Self.PlaySound("ResDATA/SOUND/OK");

        // The callback runs before DestroyWnd.
        if (m_OkAction != null)
        {
            m_OkAction();
        }
		DestroyWnd();
	}
    protected override void IniTransform()
    {
        base.IniTransform();
        transform.position = new Vector3(0, 0, -1500);
    }
}
