using UnityEngine;

/// <summary>
/// The start: the scene's root object. It holds the canvas, the main camera and the main server's
/// address, and creates the sound player and the main connection.
/// </summary>
public class GameMainObj : GeneralWnd<GameMainObj>
{
    public Canvas m_Canvas;
    public Camera m_MainCamera;
    public string m_MainIP = "127.0.0.1";
    public int m_MainPort = 7000;
    public int m_Language;

    public static Canvas GetCanvas
    {
        get { return g_Self.m_Canvas; }
    }

    /// <summary>
    /// Index of the player's language in the tables' localised texts.
    /// </summary>
    public static int GetLanguage
    {
        get { return g_Self.m_Language; }
    }

    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }

    protected void Awake()
    {
        g_Self = this;
        GeneralWnd<AudioManager>.Create(transform, "ResGUI/AudioManager/AudioManager").ObjShow(true);
        NetworkTask.ConnMain = gameObject.AddComponent<NetworkTask>();
    }
}
