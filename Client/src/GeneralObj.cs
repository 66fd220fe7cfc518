using UnityEngine;

/// <summary>
/// Base of the game's windows and list items. The first ObjShow(true) fills the texts
/// (RefreshTextSelf) and then sets the object up (Ini).
/// </summary>
public class GeneralObj : MonoBehaviour
{
    protected bool m_Shown;

    public void ObjShow(bool show)
    {
        gameObject.SetActive(show);
        if (show && !m_Shown)
        {
            m_Shown = true;
            RefreshTextSelf();
            Ini();
        }
    }

    protected virtual void Ini()
    {
    }

    public virtual void RefreshTextSelf()
    {
    }

    public virtual void Refresh()
    {
    }

    protected virtual void Update()
    {
    }

    /// <summary>
    /// A hidden copy of prefab under parent, keeping the prefab's local placement.
    /// </summary>
    public static T CreateObj<T>(Transform parent, T prefab) where T : GeneralObj
    {
        T obj = Instantiate(prefab, parent);
        obj.gameObject.SetActive(false);
        return obj;
    }
}
