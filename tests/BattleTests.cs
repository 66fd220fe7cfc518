/*
 * Runs the battle window through whole scenes. Each test boots the game, opens BattleWnd over a
 * small fixed mesh, passes DB_StageObj records to SetObjs, and then moves simulated time forward
 * with Game.Frames or Engine.Frame. It then checks positions, tangents, child effect names, played
 * sounds and the status checks. The mesh is a flat 100 by 100 square joined to a flap folded
 * toward the camera, so objects can cross a fold or run into a boundary. Obj builds records that
 * lie in z = 0, Get finds the live object for an aid, Has searches names below a component, and
 * Near compares vectors.
 */
using System.Linq;
using Jalbevo;
using UnityEngine;
using Xunit;
using C = Jalbevo.DB_StageObj.Color;

public class BattleTests
{
    /// <summary>
    /// A stage object with a material, so that Fade has a model to fade.
    /// </summary>
    public class PaintedObj : BattleObj
    {
        /// <summary>
        /// One material, created once and shared by every PaintedObj, since GetMaterial returns
        /// this same instance to all of them.
        /// </summary>
        static readonly Material g_Paint = new Material(Shader.Find("Jalbevo/Diffuse"));

        protected override Material GetMaterial()
        {
            return g_Paint;
        }
    }

    // A square in z = 0 (triangles 0, 1; the diagonal x + y = 100) and beyond x = 100 a flap
    // folded toward the camera to z = -60 (triangles 2, 3; normal (-0.6, 0, -0.8)).
    static readonly Vector3[] Vertices = { new Vector3(0, 0, 0), new Vector3(0, 100, 0), new Vector3(100, 0, 0), new Vector3(100, 100, 0), new Vector3(180, 0, -60), new Vector3(180, 100, -60) };
    /// <summary>
    /// Index triples into Vertices, so triangle 1 is (1, 3, 2) and triangle 2 is (2, 3, 4); the two
    /// share the fold edge from vertex 2 to vertex 3 at x = 100.
    /// </summary>
    static readonly int[] Triangles = { 0, 1, 2, 1, 3, 2, 2, 3, 4, 3, 5, 4 };

    /// <summary>
    /// Places the scene camera 300 units from z = 0, over the middle of the mesh (x 0 to 180, y 0
    /// to 100), before the objects are shown and the geometry is set; tests that need another view
    /// move this camera afterwards.
    /// </summary>
    static BattleWnd Open()
    {
        Game.Boot();
        BattleWnd wnd = GeneralWnd<BattleWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/BattleWnd/BattleWnd");
        wnd.m_SceneCamera.transform.position = new Vector3(90, 50, -300);
        wnd.ObjShow(true);
        wnd.SetGeometry(Vertices, Triangles);
        return wnd;
    }

    /// <summary>
    /// Every record lies in z = 0 with its tangent in that plane. The motion tests treat the
    /// tangent as a velocity in units per second: tangent (40, 0) carries an object 20 units in 0.5
    /// s.
    /// </summary>
    static DB_StageObj Obj(long aid, C color, float x, float y, float tx, float ty, int skill = 0, float t0 = 0, int triangle = 0)
    {
        return new DB_StageObj { aid = aid, color = (int)color, position = new Vector3(x, y, 0), tangent = new Vector3(tx, ty, 0), cast_skill = skill, t0 = t0, triangle = triangle };
    }

    /// <summary>
    /// Single throws unless exactly one object under the scene has the aid, so a missing or
    /// duplicated object fails the test. Removed objects report Aid 0, as the first test checks.
    /// </summary>
    static BattleObj Get(BattleWnd wnd, long aid)
    {
        return wnd.m_Scene.GetComponentsInChildren<BattleObj>().Single(o => o.Aid == aid);
    }

    static bool Has(Component c, string name)
    {
        return c.GetComponentsInChildren<Transform>().Any(t => t.name == name);
    }

    /// <summary>
    /// Passes when the vectors are less than 0.01 apart; the failure message prints both vectors
    /// with two decimals.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
    }

    [Fact]
    public void PlacementRefreshesByAidAndRemovesTheRest()
    {
        BattleWnd wnd = Open();
        wnd.SetObjs(new[] { Obj(1, C.Player1, 10, 10, 0, 0), Obj(2, C.Monster0, 20, 20, 0, 0), Obj(3, C.BlueMatter, 30, 30, 0, 0) });
        BattleObj one = Get(wnd, 1), two = Get(wnd, 2), three = Get(wnd, 3);
        Assert.Same(wnd.m_Scene, two.transform.parent);
        Assert.Equal("2", two.name);
        Near(new Vector3(20, 20, 0), two.Transform.position);

        // Only aid 1 is sent again, so it must keep its object and take the new record, while aids
        // 2 and 3 are dropped.
        DB_StageObj again = Obj(1, C.Player1, 40, 10, 0, 0);
        wnd.SetObjs(new[] { again });
        Assert.Same(one, Get(wnd, 1));
        Assert.Same(again, one.m_Data);
        // Removed: the monster fades (at once, having no material), the matter leaves its removal particle.
        Assert.True(!two.gameObject.activeSelf && !three.gameObject.activeSelf && two.Aid == 0 && three.Aid == 0);
        Assert.True(Has(wnd.m_Scene, "1026"));
        // Checked after one 0.02 s frame; with a zero tangent the object sits at its record's
        // position (40, 10).
        Engine.Frame(0.02f);
        Near(new Vector3(40, 10, 0), one.Transform.position);
    }

    [Fact]
    public void ObjectsMoveAlongTheirTangentWithTheLabelOverThemInView()
    {
        BattleWnd wnd = Open();
        // Object 1 runs at 40 units per second in x, so after 0.5 s it is at (30, 50). Object 2,
        // with tangent (15, 0), is expected to stay where it started.
        wnd.SetObjs(new[] { Obj(1, C.Monster0, 10, 50, 40, 0), Obj(2, C.Monster0, 10, 20, 15, 0) });
        Game.Frames(0.5f);
        BattleObj one = Get(wnd, 1);
        Near(new Vector3(30, 50, 0), one.Transform.position);
        Near(new Vector3(10, 20, 0), Get(wnd, 2).Transform.position);

        Camera main = GameMainObj.g_Self.m_MainCamera;
        // The expected label spot projects the object through the scene camera to the screen, back
        // through the main camera into world space, and then 50 units up; x and y must match to
        // two decimal places.
        Vector3 screen = wnd.m_SceneCamera.WorldToScreenPoint(one.Transform.position);
        Vector3 over = main.ScreenToWorldPoint(screen) + Vector3.up * 50;
        Assert.Equal(over.x, one.m_Label.transform.position.x, 2);
        Assert.Equal(over.y, one.m_Label.transform.position.y, 2);
        // Seen from close below, the object is far above the view: the label stays at its top edge.
        wnd.m_SceneCamera.transform.position = new Vector3(30, -100, -50);
        Engine.Frame(0.02f);
        // The expected y is the main camera's orthographic half-height less half the label's
        // preferred height, so the label's top meets the view's top edge.
        Assert.Equal(main.orthographicSize - one.m_Label.preferredHeight / 2, one.m_Label.transform.position.y, 2);
    }

    [Fact]
    public void EffectsShowByColourAndSkillWithTheirSounds()
    {
        BattleWnd wnd = Open();
        // Skill 1 is expected to show fire effects and skill 2 ice effects, each with a sound of
        // the same name under ResDATA/SOUND. Monster 3 (skill 2, t0 = -1) and the tower (skill 1)
        // show only the warning, not the orbit.
        wnd.SetObjs(new[] { Obj(1, C.BlueMatter, 10, 10, 0, 0), Obj(2, C.BlueBullet, 20, 20, 0, 0, 1), Obj(3, C.Monster0, 30, 30, 30, 0, 2, -1), Obj(4, C.WatchTower, 40, 10, 0, 0, 1) });
        Assert.True(Has(Get(wnd, 1), "1025"));
        Assert.True(Has(Get(wnd, 2), "FireOrbit") && Game.Played("ResDATA/SOUND/FireOrbit"));
        Assert.True(Has(Get(wnd, 3), "IceWarn") && Game.Played("ResDATA/SOUND/IceWarn") && !Has(Get(wnd, 3), "IceOrbit"));
        Assert.True(Has(Get(wnd, 4), "FireWarn") && Game.Played("ResDATA/SOUND/FireWarn") && !Has(Get(wnd, 4), "FireOrbit"));

        // Dropping aids 2 and 4 must leave a FireExplode under the scene and play its sound; the
        // test does not tell which removal produced it.
        wnd.SetObjs(new[] { Obj(1, C.BlueMatter, 10, 10, 0, 0), Obj(3, C.Monster0, 30, 30, 30, 0, 2, -1) });
        Assert.True(Has(wnd.m_Scene, "FireExplode") && Game.Played("ResDATA/SOUND/FireExplode"));
    }

    [Fact]
    public void FadeFadesLabelAndModelThenRecyclesWithTheParticlesDetached()
    {
        BattleWnd wnd = Open();
        // Gives the prefab's model a MeshRenderer if it has none, so Fade has renderer materials
        // to change.
        wnd.m_PreBattleObj = GameMainObj.Load<PaintedObj>("Test/PaintedObj");
        if (wnd.m_PreBattleObj.Transform.GetComponent<MeshRenderer>() == null)
            wnd.m_PreBattleObj.Transform.gameObject.AddComponent<MeshRenderer>();
        wnd.SetObjs(new[] { Obj(1, C.PurpleMatter, 10, 10, 0, 0) });
        BattleObj obj = Get(wnd, 1);
        MeshRenderer model = obj.Transform.GetComponent<MeshRenderer>();
        ParticleSystem matter = obj.GetComponentInChildren<ParticleSystem>();
        // The matter particle gets a renderer with its own material so that its fade can be seen
        // as a swapped sharedMaterial.
        ParticleSystemRenderer look = matter.gameObject.AddComponent<ParticleSystemRenderer>();
        look.sharedMaterial = new Material(Shader.Find("Jalbevo/Diffuse"));

        wnd.SetObjs(new DB_StageObj[0]);
        Game.Frames(0.16f);
        // At 0.16 s into the fade, the label alpha and the alpha of the model's second shared
        // material must both lie between 0.4 and 0.6; by 0.36 s the object must already be
        // recycled.
        Assert.InRange(obj.m_Label.color.a, 0.4f, 0.6f);
        Assert.InRange(model.sharedMaterials[1].GetColor("_Color").a, 0.4f, 0.6f);
        Material fading = look.sharedMaterial;
        Game.Frames(0.2f);
        Assert.True(!obj.gameObject.activeSelf && obj.m_Data == null && model.sharedMaterials.Length == 0);
        // The particle is moved to the scene root, so it outlives the recycled object.
        Assert.Same(wnd.m_Scene, matter.transform.parent);
        // Faded once: Recycle does not start a second fade over the fading copy.
        Assert.Same(fading, look.sharedMaterial);
        Game.Frames(0.5f);
        // After another 0.5 s the detached particle has been destroyed, which Unity-style null
        // comparison reports as equal to null.
        Assert.True(matter == null);
    }

    [Fact]
    public void StatusChecksFollowColourAnimationBuffsAndTheBattleState()
    {
        BattleWnd wnd = Open();
        // The monster is in the HURT animation and has the buff bits for ManaCircle and Air; the
        // checks below expect IsHurt, IsAir, IsBook and IsDizzy to be true.
        DB_StageCharacter monster = new DB_StageCharacter { aid = 1, color = (int)C.Monster1, animation = (int)DB_StageCharacter.Animation.HURT, buff_flag = 1 << (int)BattleChar.BuffType.ManaCircle | 1 << (int)BattleChar.BuffType.Air };
        wnd.SetObjs(new[] { monster, Obj(2, C.Player2, 10, 10, 0, 0), Obj(3, C.Mine, 10, 10, 0, 0), Obj(4, C.YellowMatter, 10, 10, 0, 0) });
        BattleObj m = Get(wnd, 1), player = Get(wnd, 2);
        Assert.True(m.IsMonster() && m.IsHurt() && m.IsAir() && m.IsBook() && m.IsDizzy());
        Assert.False(m.IsDie() || m.IsRunning() || m.IsGrass() || m.IsParalysis() || m.IsPlayer() || m.IsBoss());
        Assert.True(player.IsPlayer() && !player.IsHurt() && !player.IsAir());
        Assert.True(Get(wnd, 3).IsBomb() && Get(wnd, 4).IsMatter() && !Get(wnd, 4).IsBullet());

        // In CollectCoin mode the player is not a winner until State becomes Win, and even then
        // the monster is not.
        wnd.Mode = B2C_CreateBattle.Mode.CollectCoin;
        Assert.False(player.IsWin());
        wnd.State = B2C_UpdateBattle.State.Win;
        Assert.True(player.IsWin() && !m.IsWin());
    }

    [Fact]
    public void CrossingAnEdgeBendsTheTangentIntoTheNewFaceAtTheSameSpeed()
    {
        BattleWnd wnd = Open();
        // The object starts at (90, 60) in triangle 1 and moves 60 units per second in x. In 0.5 s
        // it covers 30 units: 10 to reach the fold at x = 100, then 20 along the flap direction
        // (0.8, 0, -0.6). That gives (116, 60, -12), and the tangent 60 × (0.8, 0, -0.6) = (48, 0,
        // -36).
        wnd.SetObjs(new[] { Obj(1, C.Monster0, 90, 60, 60, 0, triangle: 1) });
        Game.Frames(0.5f);
        BattleObj obj = Get(wnd, 1);
        Assert.Equal(2, obj.m_Data.triangle);
        Near(new Vector3(48, 0, -36), obj.m_Data.tangent);
        // 10 units to the fold, then 20 along the flap.
        Near(new Vector3(116, 60, -12), obj.Transform.position);
    }

    [Fact]
    public void ABulletBouncesAtABoundary()
    {
        BattleWnd wnd = Open();
        // From (30, 30) with tangent (30, -80), y reaches 0 after 30 / 80 = 0.375 s, at x = 41.25.
        // The y part of the tangent flips to +80, and the last 0.125 s adds 3.75 to x and 10 to y.
        wnd.SetObjs(new[] { Obj(1, C.RedBullet, 30, 30, 30, -80) });
        Game.Frames(0.5f);
        BattleObj obj = Get(wnd, 1);
        Near(new Vector3(30, 80, 0), obj.m_Data.tangent);
        // y = 0 is reached at 0.375 s, then 0.125 s upward.
        Near(new Vector3(45, 10, 0), obj.Transform.position);
    }

    [Fact]
    public void AJumpArcsThenLandsOnItsPointTurnedAlongTheFace()
    {
        BattleWnd wnd = Open();
        // With skill 2 and t0 = -1 the object is drawn one second back along its tangent: (50, 20)
        // - (30, 0) = (20, 20). Halfway, at 0.5 s, it is at x = 35 and raised to z = -30.
        wnd.SetObjs(new[] { Obj(1, C.Monster0, 50, 20, 30, 0, 2, -1) });
        BattleObj obj = Get(wnd, 1);
        Near(new Vector3(20, 20, 0), obj.Transform.position);
        Game.Frames(0.5f);
        Near(new Vector3(35, 20, -30), obj.Transform.position);
        Game.Frames(0.56f);
        Assert.False(obj.Jumping || Has(obj, "IceWarn"));
        Near(new Vector3(50, 20, 0), obj.Transform.position);
        // After landing, the tangent keeps its direction but is expected to have length 10.
        Near(new Vector3(10, 0, 0), obj.m_Data.tangent);
    }

    [Fact]
    public void InObModeOnlyTheSelfObjWins()
    {
        BattleWnd wnd = Open();
        // With SelfAid 7, aid 7 is built as a SelfObj. In OB mode with State Clear only that
        // object counts as winning, although aid 8 is also a player.
        wnd.SelfAid = 7;
        wnd.Mode = B2C_CreateBattle.Mode.OB;
        wnd.State = B2C_UpdateBattle.State.Clear;
        wnd.SetObjs(new[] { Obj(7, C.Player1, 10, 10, 0, 0), Obj(8, C.Player2, 20, 10, 0, 0) });
        Assert.IsType<SelfObj>(Get(wnd, 7));
        Assert.True(Get(wnd, 7).IsWin());
        Assert.False(Get(wnd, 8).IsWin());
    }

    [Fact]
    public void ARecycledObjectIsReusedAndSnapsIntoPlace()
    {
        BattleWnd wnd = Open();
        wnd.SetObjs(new[] { Obj(1, C.Monster0, 10, 10, 40, 0) });
        BattleObj obj = Get(wnd, 1);
        Game.Frames(0.2f);
        wnd.SetObjs(new DB_StageObj[0]);
        // The object ran for 0.2 s and must be inactive as soon as it is removed.
        Assert.False(obj.gameObject.activeSelf);
        // 0.5 s already travelled: the object shows there at once, before any frame.
        wnd.SetObjs(new[] { Obj(5, C.Monster1, 40, 20, 0, 40, t0: 0.5f) });
        Assert.Same(obj, Get(wnd, 5));
        Assert.True(obj.gameObject.activeSelf);
        // Record position (40, 20) plus tangent (0, 40) times t0 = 0.5 s gives (40, 40).
        Near(new Vector3(40, 40, 0), obj.Transform.position);
    }

    [Fact]
    public void ClampTriangleKeepsPointsInsideAndAWalkerSlidesAlongABoundary()
    {
        // Triangle 0 has corners (0, 0), (0, 100) and (100, 0). A point outside the corner goes to
        // (0, 0) and loses its z. (50, -10) drops onto the bottom edge. An inside point keeps x
        // and y with z set to 0. (70, 70), beyond the diagonal, goes to its nearest point (50,
        // 50).
        _GEOMETRY_ geo = new _GEOMETRY_(Vertices, Triangles);
        Near(new Vector3(0, 0, 0), geo.ClampTriangle(0, new Vector3(-5, -5, 3)));
        Near(new Vector3(50, 0, 0), geo.ClampTriangle(0, new Vector3(50, -10, 0)));
        Near(new Vector3(20, 30, 0), geo.ClampTriangle(0, new Vector3(20, 30, 7)));
        Near(new Vector3(50, 50, 0), geo.ClampTriangle(0, new Vector3(70, 70, 0)));

        BattleWnd wnd = Open();
        // y = 0 is reached at 0.25 s; then only the motion along the edge goes on.
        wnd.SetObjs(new[] { Obj(1, C.Monster0, 20, 10, 30, -40) });
        // From (20, 10) with tangent (30, -40), y reaches 0 after 0.25 s at x = 27.5; the next
        // 0.25 s adds 7.5 along the edge, ending at (35, 0).
        Game.Frames(0.5f);
        Near(new Vector3(35, 0, 0), Get(wnd, 1).Transform.position);
    }
}
