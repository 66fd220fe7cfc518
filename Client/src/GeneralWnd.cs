using UnityEngine;

/// <summary>
/// A window of which one is open at a time: g_Self is the open one.
/// </summary>
public class GeneralWnd<T> : GeneralObj where T : GeneralWnd<T>
{
    public static T g_Self;

    /// <summary>
    /// Makes the window from its prefab, hidden under parent; ObjShow(true) shows it.
    /// </summary>
    public static T Create(Transform parent, string path)
    {
        T wnd = CreateObj(parent, GameMainObj.Load<T>(path));
        g_Self = wnd;
        wnd.IniTransform();
        return wnd;
    }

    protected virtual void IniTransform()
    {
    }

    public static void DestroyWnd()
    {
        if (g_Self != null)
            Destroy(g_Self.gameObject);
        g_Self = null;
    }
}
