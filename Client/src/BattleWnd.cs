using System.Collections.Generic;
using Jalbevo;
using UnityEngine;

/// <summary>
/// The battle's window. It holds the stage's scene and its camera, and places a BattleObj on the
/// stage's surface for each object the battle sends.
/// </summary>
public class BattleWnd : GeneralWnd<BattleWnd>
{
    public Transform m_Scene;
    public Camera m_SceneCamera;
    public BattleObj m_PreBattleObj;
    public SelfObj m_PreSelfObj;

    protected _GEOMETRY_ m_GeoData;
    protected Dictionary<long, BattleObj> m_Objs = new Dictionary<long, BattleObj>();

    public B2C_UpdateBattle.State State { get; set; }
    public B2C_CreateBattle.Mode Mode { get; set; }

    /// <summary>
    /// The player's own aid: its object is a SelfObj.
    /// </summary>
    public long SelfAid { get; set; }

    /// <summary>
    /// The object prefabs stay hidden in the window.
    /// </summary>
    protected override void IniTransform()
    {
        m_PreBattleObj.gameObject.SetActive(false);
        m_PreSelfObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// The stage's surface, from its mesh.
    /// </summary>
    public void SetGeometry(Vector3[] vertices, int[] triangles)
    {
        m_GeoData = new _GEOMETRY_(vertices, triangles);
    }

    /// <summary>
    /// Places the stage's objects: an aid seen before is refreshed, a new one gets an object from
    /// the pool (else a new one), and one no longer given is removed.
    /// </summary>
    public void SetObjs(DB_StageObj[] objs)
    {
        Dictionary<long, BattleObj> placed = new Dictionary<long, BattleObj>();
        foreach (DB_StageObj data in objs)
        {
            BattleObj obj;
            if (!m_Objs.Remove(data.aid, out obj))
                obj = ComponentRecycler<BattleObj>.New(data.aid == SelfAid ? m_PreSelfObj : m_PreBattleObj, m_Scene);
            obj.SetData(this, m_GeoData, data);
            placed[data.aid] = obj;
        }
        foreach (BattleObj obj in m_Objs.Values)
        {
            if (obj.OnRemoved())
                StartCoroutine(obj.Fade());
            else
                obj.Recycle();
        }
        m_Objs = placed;
    }
}
