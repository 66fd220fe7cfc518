/*
 * Drives one pooled battle-scene object from a DB_StageObj record: SetData stores the record and
 * the surface geometry, turns the relative start time t0 into an absolute time, and sets up
 * materials plus matter, orbit and warn effects. Each LateUpdate extrapolates the position along
 * the tangent from t0, lets the geometry slide, reflect or clamp it on the mesh triangle it sits
 * on, and rebases the record whenever it bounces or crosses into another triangle. The matter
 * particles and the screen label are then placed from that transform. A jump flies as a sine arc
 * above the face until its landing time passes. OnRemoved spawns removal bursts, and Fade or
 * Recycle detach the remaining particles so they fade through coroutines run on the BattleWnd and
 * outlive this object before it goes back to ComponentRecycler.
 */
using UnityEngine;
using System.Collections;
using Jalbevo;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;


/// <summary>
/// Subclasses hook in through GetMaterial, NeedLerpPosition, CalcPosition, CalcRotation,
/// CalcTransform and the one-argument CreateWarnEffect; the base versions supply no material and no
/// position easing.
/// </summary>
public class BattleObj : MonoBehaviour
{
    /// <summary>
    /// Depth pass shared by every instance and created on the first SetData; it is drawn before a
    /// translucent material.
    /// </summary>
    protected static Material g_DepthMat;

    public Transform Transform;
    public Text m_Label;
    public Image m_Icon;

    /// <summary>
    /// Null after Recycle, when the Is* predicates return false; its t0, position, tangent and
    /// triangle are rewritten by SetData, CalcPosition and CalcTransform.
    /// </summary>
    public Jalbevo.DB_StageObj m_Data;

    protected BattleWnd m_BattleWnd;
    protected Jalbevo._GEOMETRY_ m_GeoData;

    protected ParticleSystem m_Matter0;
    protected ParticleSystem m_Matter1;

    /// <summary>
    /// Realtime of the last SetData, also the take-off time of a jump; zero means not placed since
    /// enable or recycle, so the next SetData snaps the transform instead of easing it.
    /// </summary>
    protected float m_SetTime;
    /// <summary>
    /// Realtime from which rotation easing is measured; reset when the object enters another
    /// triangle.
    /// </summary>
    protected float m_RotateTime;

    /// <summary>
    /// Holds the orbit instances; while it is set, CreateOrbitEffect adds nothing.
    /// </summary>
    protected Transform m_OrbitTransform;
    /// <summary>
    /// Holds the warn instances; while it is set, CreateWarnEffect adds nothing.
    /// </summary>
    protected Transform m_WarnTransform;

    public long Aid
    {
        get
        {
            // Zero when no record is set.
            return (m_Data != null) ? m_Data.aid : 0;
        }
    }

    /// <summary>
    /// Set from a negative t0 in SetData and cleared by CalcPosition once the landing time has
    /// passed.
    /// </summary>
    public bool Jumping { get; private set; }

    /// <summary>
    /// Can be called again with fresh data for the same object; matter and orbit effects that
    /// already exist are kept.
    /// </summary>
    public virtual void SetData(BattleWnd w, Jalbevo._GEOMETRY_ geodata, DB_StageObj data)
    {
        if (g_DepthMat == null)
            g_DepthMat = new Material(Shader.Find("Jalbevo/Transparent Depth Pass"));

        m_BattleWnd = w;
        m_GeoData = geodata;
        m_Data = data;

        gameObject.name = data.aid.ToString();

        // A negative t0 marks a jump whose landing lies -t0 seconds ahead.
        Jumping = m_Data.t0 < 0.0f;
        if (Jumping)
        {
            if (m_Data.cast_skill != 0)
                CreateWarnEffect(m_Data.cast_skill);
        }
        else if (m_Data.color != (int)DB_StageObj.Color.WatchTower)
        {
            // A grounded object that is not a watch tower drops any warn marker left over from an
            // earlier jump.
            if (m_WarnTransform != null)
                Destroy(m_WarnTransform.gameObject);
            m_WarnTransform = null;
        }

        // Turns t0 from a relative offset into the absolute realtime at which the object stands at
        // m_Data.position: an offset of 0.3 puts it 0.3 s in the past, a jump offset of -1.5 makes
        // it the landing time 1.5 s ahead. CalcPosition extrapolates from this value.
        m_Data.t0 = Time.realtimeSinceStartup - m_Data.t0;

        // Only the first SetData after enable or recycle snaps the transform; later ones let
        // CalcTransform ease from the current pose.
        if (m_SetTime == 0)
        {
            Transform.position = CalcPosition();
            Transform.rotation = CalcRotation();
            m_RotateTime = Time.realtimeSinceStartup;
        }
        m_SetTime = Time.realtimeSinceStartup;

        // material
        foreach (var r in Transform.GetComponentsInChildren<Renderer>())
        {
            // Particle renderers keep their own materials.
            if (r is ParticleSystemRenderer)
                continue;

            // The base GetMaterial returns null, so without a subclass material no renderer is
            // touched.
            if (GetMaterial() == null)
                continue;

            // Sprites take only the color; an opaque material is used alone, while a translucent
            // one gets the shared depth pass in front.
            if (r is SpriteRenderer)
                (r as SpriteRenderer).color = GetMaterial().GetColor("_Color");
            else if (GetMaterial().GetColor("_Color").a >= 1.0f)
                r.sharedMaterials = new Material[] { GetMaterial() };
            else
                r.sharedMaterials = new Material[] { g_DepthMat, GetMaterial() };
        }

        // label
        m_Label.color = new Color(m_Label.color.r, m_Label.color.g, m_Label.color.b, 1);
        // Places the label at once rather than waiting for LateUpdate; the alpha reset just above
        // undoes a previous Fade.
        CalcLabelPosition();

        // particle
        if (m_Matter0 == null)
            m_Matter0 = InstantiateMatter((DB_StageObj.Color)data.color);

        // orbit effect
        if (data.cast_skill != 0)
            CreateOrbitEffect(data.cast_skill);

        // warn effect
        if (m_Data.color == (int)DB_StageObj.Color.WatchTower)
            CreateWarnEffect(data.cast_skill, m_Data.param);
    }

    /// <summary>
    /// Subclasses supply the body material; null here makes SetData leave renderers as they are and
    /// makes Fade recycle at once.
    /// </summary>
    protected virtual Material GetMaterial()
    {
        return null;
    }

    /// <summary>
    /// Destroys the matter particles and clears m_SetTime so the next SetData snaps. The fields
    /// keep their references, but Unity's overloaded null check reports destroyed objects as null,
    /// so SetData creates m_Matter0 again.
    /// </summary>
    protected void OnDisable()
    {
        if (m_Matter0 != null)
            Destroy(m_Matter0.gameObject);
        if (m_Matter1 != null)
            Destroy(m_Matter1.gameObject);

        m_Label.color = Color.white;
        m_SetTime = 0;
    }

    /// <summary>
    /// Returns null for any color without a matter particle. The instance loops, takes this
    /// object's layer and is parented to it; CalcMatterPosition still sets its world pose each
    /// frame.
    /// </summary>
    protected virtual ParticleSystem InstantiateMatter(DB_StageObj.Color matter)
    {
        ParticleSystem p = null;
        if (matter == DB_StageObj.Color.BlueMatter)
            p = Instantiate(Resources.Load<ParticleSystem>("Partical/1025/1025"));
        else if (matter == DB_StageObj.Color.RedMatter)
            p = Instantiate(Resources.Load<ParticleSystem>("Partical/1029/1029"));
        else if (matter == DB_StageObj.Color.YellowMatter)
            p = Instantiate(Resources.Load<ParticleSystem>("Partical/1027/1027"));
        else if (matter == DB_StageObj.Color.GreenMatter)
            p = Instantiate(Resources.Load<ParticleSystem>("Partical/1036/1036"));
        else if (matter == DB_StageObj.Color.BrownMatter)
            p = Instantiate(Resources.Load<ParticleSystem>("Partical/1010/1010"));
        else if (matter == DB_StageObj.Color.PurpleMatter)
            p = Instantiate(Resources.Load<ParticleSystem>("Partical/1009/1009"));
        else if (matter == DB_StageObj.Color.FakeMatter)
            p = Instantiate(Resources.Load<ParticleSystem>("Partical/1044/1044"));

        if (p != null)
        {
            p.loop = true;
            p.gameObject.layer = Transform.gameObject.layer;
            p.transform.parent = Transform;
        }

        return p;
    }

	/// <summary>
	/// Only bullets and bombs other than watch towers get an orbit, at most one container per
	/// object; any sign on the skill id is dropped before the lookup.
	/// </summary>
	protected void CreateOrbitEffect( int skill )
	{
		if ( !IsBullet() && !IsBomb() )
			return ;

        if (m_Data.color == (int)Jalbevo.DB_StageObj.Color.WatchTower)
            return;

        if ( m_OrbitTransform != null )
			return ;

		Jalbevo._SKILL_ sk = Jalbevo._SKILL_.GetData( (uint)Mathf.Abs( skill ) );
		if ( sk == null || sk.effects.Length <= 0 )
			return ;

		// The effect rows of every id in the skill are gathered into one list, in id order.
		List<Jalbevo._EFFECT_> effect = Jalbevo._EFFECT_.Range( sk.effects[0] ).ToList();
		for ( int i = 1 ; i < sk.effects.Length ; ++i )
			effect.AddRange( Jalbevo._EFFECT_.Range( sk.effects[i] ) );

		foreach ( Jalbevo._EFFECT_ eft in effect )
		{
            if ( eft.state != Jalbevo._EFFECT_.State.Orbit )
                continue;

			UnityEngine.Object prefab = GameMainObj.Load<UnityEngine.Object>( eft.obj );
			if ( prefab == null )
				continue ;

			// Audio clips play with the effect delay converted from milliseconds to seconds, e.g.
			// 250 becomes 0.25 s, and spawn nothing.
			if ( prefab is AudioClip )
				GeneralWnd<AudioManager>.g_Self.PlaySound( prefab as AudioClip, eft.delay / 1000.0f );

			if ( ! ( prefab is GameObject ) )
				continue ;

			// The container is made only when a GameObject prefab turns up, so a skill with only
			// sounds leaves m_OrbitTransform null and a later call will run through the effects
			// again.
			if ( m_OrbitTransform == null )
			{
				m_OrbitTransform = new GameObject( skill.ToString() ).transform;
				m_OrbitTransform.parent = Transform;
				m_OrbitTransform.localPosition = Vector3.zero;
				m_OrbitTransform.localRotation = Quaternion.identity;
			}

			// Each instance sits at the container's origin, so it moves and turns with the object.
			GameObject eft_obj = Instantiate( prefab as GameObject );
			TalvoviaTool.SetLayerRecursively( eft_obj, Transform.gameObject.layer );
			eft_obj.transform.parent = m_OrbitTransform;
			eft_obj.transform.localPosition = Vector3.zero;
			eft_obj.transform.localRotation = Quaternion.identity;
			eft_obj.SetActive( true );
		}
	}

    /// <summary>
    /// Builds the warn marker from effects in Warn state, placed at the record's position on its
    /// triangle rather than at the current transform; size fills the start size of particle systems
    /// that have none.
    /// </summary>
    protected void CreateWarnEffect(int skill, int size)
    {
        Jalbevo._SKILL_ sk = Jalbevo._SKILL_.GetData((uint)Mathf.Abs(skill));
        if (sk == null || sk.effects.Length <= 0)
            return;

        if (m_WarnTransform != null)
            return;

        List<Jalbevo._EFFECT_> effect = Jalbevo._EFFECT_.Range(sk.effects[0]).ToList();
        for (int i = 1; i < sk.effects.Length; ++i)
            effect.AddRange(Jalbevo._EFFECT_.Range(sk.effects[i]));

        foreach (Jalbevo._EFFECT_ eft in effect)
        {
            if (eft.state != Jalbevo._EFFECT_.State.Warn)
                continue;

            // A missing prefab fails both type tests below and is skipped.
            UnityEngine.Object prefab = GameMainObj.Load<UnityEngine.Object>(eft.obj);

            if (prefab is AudioClip)
                GeneralWnd<AudioManager>.g_Self.PlaySound(prefab as AudioClip, eft.delay / 1000.0f);

            if (!(prefab is GameObject))
                continue;

            if (m_WarnTransform == null)
            {
                m_WarnTransform = new GameObject(skill.ToString()).transform;
                m_WarnTransform.parent = transform;
                m_WarnTransform.localPosition = Vector3.zero;
                m_WarnTransform.localRotation = Quaternion.identity;
            }

            var eft_obj = Instantiate(prefab as GameObject);
            TalvoviaTool.SetLayerRecursively(eft_obj, Transform.gameObject.layer);
            eft_obj.transform.parent = m_WarnTransform;
            eft_obj.transform.position = m_Data.position;
            // Crossing the normal with the tangent and back projects the tangent onto the face
            // plane, (n × v) × n = v − n(v·n) for a unit normal n, so the marker lies on the face
            // and points along the movement.
            var f = Vector3.Cross(m_GeoData.m_FaceNormals[m_Data.triangle], m_Data.tangent);
            var t = Vector3.Cross(f, m_GeoData.m_FaceNormals[m_Data.triangle]);
            eft_obj.transform.rotation = Quaternion.LookRotation(t, m_GeoData.m_FaceNormals[m_Data.triangle]);
            eft_obj.SetActive(true);

            var particles = eft_obj.GetComponentsInChildren<ParticleSystem>();
            // Only a zero start size is replaced; prefabs that set their own size keep it.
            foreach (var par in particles)
                if (par.startSize == 0)
                    par.startSize = size;
        }

        // A watch tower keeps only its warn marker, so any orbit container present at this point
        // is destroyed.
        if (m_OrbitTransform != null && m_WarnTransform != null && m_Data.color == (int)Jalbevo.DB_StageObj.Color.WatchTower)
        {
            Destroy(m_OrbitTransform.gameObject);
            m_OrbitTransform = null;
        }
    }

    /// <summary>
    /// Uses the record's param as the marker size.
    /// </summary>
    protected virtual void CreateWarnEffect(int skill)
    {
        CreateWarnEffect(skill, m_Data.param);
    }

    /// <summary>
    /// The coroutine runs on BattleWnd so it can outlive this object. StartCoroutine runs it up to
    /// its first yield at once, so every instance is placed while m_Data is still set.
    /// </summary>
    protected void CreateExplodeEffect( int skill )
	{
		Jalbevo._SKILL_ sk = Jalbevo._SKILL_.GetData( (uint)Mathf.Abs( skill ) );
		if ( sk != null && sk.effects.Length > 0 )
			m_BattleWnd.StartCoroutine( CreateExplodeEffect( sk.effects ) );
	}
	/// <summary>
	/// Callers must pass a non-empty id array. Instances go under a fresh unnamed holder in the
	/// scene, not under this object, at the record's position and looking along its tangent.
	/// </summary>
	protected IEnumerator CreateExplodeEffect( uint[] effect_ids )
	{
		List<Jalbevo._EFFECT_> effects = Jalbevo._EFFECT_.Range( effect_ids[0] ).ToList();
		for ( int i = 1 ; i < effect_ids.Length ; ++i )
			effects.AddRange( Jalbevo._EFFECT_.Range( effect_ids[i] ) );

		Transform parent = new GameObject().transform;
		parent.parent = m_BattleWnd.m_Scene;

		foreach ( Jalbevo._EFFECT_ eft in effects )
		{
            if ( eft.state != Jalbevo._EFFECT_.State.Explode )
                continue;

			UnityEngine.Object prefab = GameMainObj.Load<UnityEngine.Object>( eft.obj );
			if ( prefab == null )
				continue ;

			if ( prefab is AudioClip )
				GeneralWnd<AudioManager>.g_Self.PlaySound( prefab as AudioClip, eft.delay / 1000.0f );

			if ( ! ( prefab is GameObject ) )
				continue ;

			GameObject obj = Instantiate( prefab as GameObject );
			TalvoviaTool.SetLayerRecursively( obj, Transform.gameObject.layer );
			obj.transform.parent = parent;
			obj.transform.position = m_Data.position;
			obj.transform.rotation = Quaternion.LookRotation( m_Data.tangent, m_GeoData.m_FaceNormals[m_Data.triangle] );
			obj.SetActive( true );
		}

		// Waits one frame at a time until no particle system under the holder is playing; a holder
		// with no particle systems is destroyed in the same frame.
		while ( Array.Exists(parent.GetComponentsInChildren<ParticleSystem>(), par=>par.isPlaying) )
			yield return null;

		Destroy( parent.gameObject );
	}

    /// <summary>
    /// The coroutine is only started while this object and the window are active and enabled;
    /// otherwise the particle is destroyed without fading.
    /// </summary>
    protected void FadeParticle(ParticleSystem par)
    {
        if (gameObject.activeSelf && enabled && m_BattleWnd.gameObject.activeSelf && m_BattleWnd.enabled)
            m_BattleWnd.StartCoroutine(FadeParticleCo(par));
        else
            Destroy(par.gameObject);
    }
    /// <summary>
    /// With detach true the particles are first moved under the scene, so they survive this object
    /// being pooled or disabled.
    /// </summary>
    protected void FadeParticle(bool detach)
    {
        var particles = transform.GetComponentsInChildren<ParticleSystem>();
        foreach (var par in particles)
        {
            if (detach)
                par.transform.parent = m_BattleWnd.m_Scene;

            FadeParticle(par);
        }
    }
    /// <summary>
    /// Fades one particle system over 0.5 s of real time on a pooled copy of its material, then
    /// restores the shared material, returns the copy to the pool and destroys the particle object.
    /// </summary>
    protected IEnumerator FadeParticleCo(ParticleSystem par)
    {
        if (par == null || m_BattleWnd == null || m_BattleWnd.m_Scene == null)
            yield break;

        ParticleSystemRenderer r = par.GetComponent<ParticleSystemRenderer>();
        Material src = (r != null) ? r.sharedMaterial : null;
        Material mat = (src != null) ? Jalbevo.MaterialRecycler.New(src) : null;

        // For the ParticleDiffuse shader the copy switches to the transparent variant with the
        // depth pass drawn first; any other shader stays as it is on the copy.
        if (src != null && src.shader.name == "Jalbevo/ParticleDiffuse")
        {
            mat.shader = Shader.Find("Jalbevo/ParticleDiffuseTransparent");
            r.sharedMaterials = new Material[] { g_DepthMat, mat };
        }
        else if (mat != null)
        {
            mat.shader = src.shader;
            r.sharedMaterial = mat;
        }

        // Stops looping so the system can finish, letting isPlaying turn false and end the loop
        // early.
        par.loop = false;

        float time = Time.realtimeSinceStartup;
        // Ends after 0.5 s, or sooner if the particle stops or is destroyed or the scene goes
        // away.
        while (par != null && par.isPlaying && m_BattleWnd != null && m_BattleWnd.m_Scene != null && Time.realtimeSinceStartup < time + 0.5f)
        {
            if (mat != null && src != null && src.HasProperty("_Color"))
            {
                Color color = src.GetColor("_Color");
                // Alpha falls linearly from the source alpha: 0.25 s in, a source alpha of 0.8
                // gives 0.8 × (1 − 0.5) = 0.4.
                color.a *= 1.0f - (Time.realtimeSinceStartup - time) / 0.5f;
                mat.SetColor("_Color", color);
            }

            yield return null;
        }

        // The source material goes back on the renderer before the copy is recycled, so the
        // renderer no longer refers to a pooled material.
        if (r != null && src != null)
            r.sharedMaterial = src;
        if (mat != null)
            Jalbevo.Recycler<Material>.Recycle(mat);
        if (par != null)
            Destroy(par.gameObject);
    }

    /// <summary>
    /// FakeMatter is not counted, though InstantiateMatter gives it a particle; CalcTransform
    /// therefore moves it by sliding, not reflecting.
    /// </summary>
    public bool IsMatter()
    {
        if (m_Data == null) return false;
        if (m_Data.color == (int)DB_StageObj.Color.BlueMatter) return true;
        if (m_Data.color == (int)DB_StageObj.Color.RedMatter) return true;
        if (m_Data.color == (int)DB_StageObj.Color.YellowMatter) return true;
        if (m_Data.color == (int)DB_StageObj.Color.GreenMatter) return true;
        if (m_Data.color == (int)DB_StageObj.Color.BrownMatter) return true;
        if (m_Data.color == (int)DB_StageObj.Color.PurpleMatter) return true;
        return false;
    }
    public bool IsBullet()
    {
        if (m_Data == null) return false;
        if (m_Data.color == (int)DB_StageObj.Color.BlueBullet) return true;
        if (m_Data.color == (int)DB_StageObj.Color.RedBullet) return true;
        if (m_Data.color == (int)DB_StageObj.Color.YellowBullet) return true;
        if (m_Data.color == (int)DB_StageObj.Color.GreenBullet) return true;
        return false;
    }
    /// <summary>
    /// Watch towers count as bombs; CreateOrbitEffect, CreateWarnEffect and OnRemoved single them
    /// out again.
    /// </summary>
    public bool IsBomb()
    {
        if (m_Data == null) return false;
        if (m_Data.color == (int)DB_StageObj.Color.Mine) return true;
        if (m_Data.color == (int)DB_StageObj.Color.Bomb) return true;
        if (m_Data.color == (int)DB_StageObj.Color.WatchTower) return true;
        return false;
    }
	 public bool IsElectric()
	{
		return m_Data != null && m_Data.color == (int)DB_StageObj.Color.Electric ;
	}
    /// <summary>
    /// Swapper, which IsPlayer also counts.
    /// </summary>
    public bool IsStone()
    {
        return m_Data != null && m_Data.color == (int)DB_StageObj.Color.Swapper;
    }
    public bool IsPlayer()
    {
        if (m_Data == null) return false;
        if (m_Data.color == (int)DB_StageObj.Color.Player1) return true;
        if (m_Data.color == (int)DB_StageObj.Color.Player2) return true;
        if (m_Data.color == (int)DB_StageObj.Color.Swapper) return true;
        return false;
    }
    public bool IsBoss()
    {
        if (m_Data == null) return false;
        if (m_Data.color == (int)DB_StageObj.Color.Boss0) return true;
        if (m_Data.color == (int)DB_StageObj.Color.Boss1) return true;
        return false;
    }
    public bool IsMonster()
    {
        return m_Data != null && (m_Data.color == (int)DB_StageObj.Color.Monster0 || m_Data.color == (int)DB_StageObj.Color.Monster1);
    }
	/// <summary>
	/// This check and the ones below need a DB_StageCharacter record and return false for a plain
	/// stage object or a null record.
	/// </summary>
	public bool IsDie()
	{
		var sf = m_Data as DB_StageCharacter ;
		return ( sf != null && sf.animation == (int)DB_StageCharacter.Animation.DIE );
    }
    public bool IsHurt()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.animation == (int)DB_StageCharacter.Animation.HURT);
    }
    public bool IsRunning()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.animation == (int)DB_StageCharacter.Animation.ATTACK);
    }
    public bool IsWalking()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.animation == (int)DB_StageCharacter.Animation.RUN);
    }
    public bool IsGrass()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.buff_flag.IsFlag((int)BattleChar.BuffType.Grass));
    }
    public bool IsSwamp()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.buff_flag.IsFlag((int)BattleChar.BuffType.Swamp));
    }
    public bool IsAir()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.buff_flag.IsFlag((int)BattleChar.BuffType.Air));
    }
    /// <summary>
    /// Also true under ManaCircle, the flag IsBook tests.
    /// </summary>
    public bool IsDizzy()
    {
        var sf = m_Data as DB_StageCharacter;
        if (sf == null)
            return false;

        return sf.buff_flag.IsFlag((int)BattleChar.BuffType.Dizzy) || sf.buff_flag.IsFlag((int)BattleChar.BuffType.ManaCircle);
    }
    public bool IsBook()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.buff_flag.IsFlag((int)BattleChar.BuffType.ManaCircle));
    }
    public bool IsParalysis()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.buff_flag.IsFlag((int)BattleChar.BuffType.Paralysis));
    }
    public bool IsBlind()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.buff_flag.IsFlag((int)BattleChar.BuffType.Blind));
    }
    public bool IsConfuse()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.buff_flag.IsFlag((int)BattleChar.BuffType.Confuse));
    }
    public bool IsHighlighted()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.buff_flag.IsFlag((int)BattleChar.BuffType.Highlighted));
    }
    public bool IsHelp()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.buff_flag.IsFlag((int)BattleChar.BuffType.Help));
    }
	public bool IsTeleported()
	{
		var sf = m_Data as DB_StageCharacter ;
		return ( sf != null && sf.buff_flag.IsFlag( (int)BattleChar.BuffType.Teleport ) );
    }

    public bool IsFakeStone()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.buff_flag.IsFlag((int)BattleChar.BuffType.FakeSwapper));
    }

    public bool IsFakeMonster()
    {
        var sf = m_Data as DB_StageCharacter;
        return (sf != null && sf.buff_flag.IsFlag((int)BattleChar.BuffType.FakeMonster));
    }

    /// <summary>
    /// False outside the Win and Clear states. In OB mode only a SelfObj counts as a winner; in
    /// other modes any player does, including a Swapper.
    /// </summary>
    public bool IsWin()
    {
        if (m_BattleWnd.State != Jalbevo.B2C_UpdateBattle.State.Win &&
            m_BattleWnd.State != Jalbevo.B2C_UpdateBattle.State.Clear)
            return false;

        if (m_BattleWnd.Mode == Jalbevo.B2C_CreateBattle.Mode.OB)
            return this is SelfObj;

        return IsPlayer();
    }

    protected virtual void Update() { }
    /// <summary>
    /// The order matters: the matter particles and the label read the Transform position computed
    /// just before.
    /// </summary>
    protected virtual void LateUpdate()
    {
        CalcTransform();
        CalcMatterPosition();
        CalcLabelPosition();
    }

    /// <summary>
    /// Turns the extrapolated position into a pose on the mesh and rebases the record when the path
    /// bounces or enters another triangle, so that CalcPosition then extrapolates from the new
    /// point.
    /// </summary>
    protected virtual void CalcTransform()
    {
        Vector3 pos = CalcPosition();
        int triangle = m_Data.triangle;
        // tan lies in the face at right angles to the movement; MoveReflect and MoveSlide take it,
        // and crossing it with a face normal gives back the movement direction.
        Vector3 tan = Vector3.Cross(m_GeoData.m_FaceNormals[triangle], m_Data.tangent);
		tan.Normalize() ;
        Vector3 reflect_dir = Vector3.zero;

        // Speeds under 20 units per second (squared, 400) hold the object at its recorded
        // position: a tangent of length 15 gives 225 and stays put, as does the length-10 tangent
        // set on landing.
        if (m_Data.tangent.sqrMagnitude < 20*20)
        {
            pos = m_Data.position;
        }
		else if ( Jumping )
		{
			// A jump follows CalcPosition, off the surface.
		}
        else if (IsElectric())
        {
            // So does an electric object.
        }
        else if (IsBullet() || IsMatter())
            reflect_dir = m_GeoData.MoveReflect(ref triangle, tan, m_Data.position, ref pos);
        else
            m_GeoData.MoveSlide(ref triangle, tan, m_Data.position, ref pos);

        // Jumps and electric objects also skip the triangle clamp.
        if (!Jumping && !IsElectric() )
            pos = m_GeoData.ClampTriangle( triangle, pos);

        // A non-zero reflect direction means a bounce: the record restarts now at the bounce
        // point, with the same speed along the new direction.
        if (reflect_dir != Vector3.zero)
        {
            m_Data.t0 = Time.realtimeSinceStartup;
            m_Data.position = pos;
            m_Data.tangent = reflect_dir * m_Data.tangent.magnitude;
            m_Data.triangle = triangle;
        }
        else if (triangle != m_Data.triangle)
        {
            m_Data.t0 = Time.realtimeSinceStartup;
            m_Data.position = pos;
            // Re-expresses the movement in the new face plane at unchanged speed, then restarts
            // rotation easing toward the new face.
            m_Data.tangent = Vector3.Cross(tan, m_GeoData.m_FaceNormals[triangle]).normalized * m_Data.tangent.magnitude;
            m_Data.triangle = triangle;

            m_RotateTime = Time.realtimeSinceStartup;
        }
        
        if (Jumping)
        {
			// During a jump t0 is the landing time, so t runs from 0 at take-off (the last
			// SetData) to 1 at landing.
			float t = Mathf.InverseLerp( m_SetTime , m_Data.t0 , Time.realtimeSinceStartup ) ;
            // Height above the face is sin(πt) × speed × duration: with speed 10 and a 2 s jump
            // the peak at t = 0.5 is 20 units, zero at both ends. Along the face the object
            // travels meanwhile from position − tangent × duration to the landing point.
            Transform.position = pos + m_GeoData.m_FaceNormals[m_Data.triangle] * Mathf.Sin( Mathf.PI * t ) * m_Data.tangent.magnitude * (m_Data.t0 - m_SetTime);
            Transform.rotation = CalcRotation();
        }
        else if (IsBullet())
        {
            // Bullets follow the path exactly, with no easing.
            Transform.position = pos;
            Transform.rotation = CalcRotation();
        }
        else if (NeedLerpPosition())
        {
            // Position eases over 0.2 s from the last SetData and rotation over 0.1 s from
            // m_RotateTime; once t reaches 1 the pose sits exactly on its target.
            float t = Mathf.Clamp01((Time.realtimeSinceStartup - m_SetTime) / 0.2f);
            Transform.position = Vector3.Lerp(Transform.position, pos, t);
            
            t = Mathf.Clamp01((Time.realtimeSinceStartup - m_RotateTime) / 0.1f);
            Transform.rotation = Quaternion.Slerp(Transform.rotation, CalcRotation(), t);
        }
        else
        {
            // Without lerping the position snaps and only the rotation eases.
            Transform.position = pos;

            float t = Mathf.Clamp01((Time.realtimeSinceStartup - m_RotateTime) / 0.1f);
            Transform.rotation = Quaternion.Slerp(Transform.rotation, CalcRotation(), t);
        }
    }

    /// <summary>
    /// Subclasses return true to ease the position after each SetData instead of snapping it.
    /// </summary>
    protected virtual bool NeedLerpPosition()
    {
        return false;
    }

    /// <summary>
    /// Matter particles follow the final position but face along the record's tangent on its
    /// triangle, not along the eased rotation.
    /// </summary>
    protected void CalcMatterPosition()
    {
        if (m_Matter0 != null)
        {
            m_Matter0.transform.position = Transform.position;
            m_Matter0.transform.rotation = Quaternion.LookRotation(m_Data.tangent, m_GeoData.m_FaceNormals[m_Data.triangle]);
        }

        if (m_Matter1 != null)
        {
            m_Matter1.transform.position = Transform.position;
            m_Matter1.transform.rotation = Quaternion.LookRotation(m_Data.tangent, m_GeoData.m_FaceNormals[m_Data.triangle]);
        }
    }

    /// <summary>
    /// Returns m_Data.position + tangent × (now − t0). A grounded object never extrapolates
    /// backwards; a jump keeps its negative elapsed time, which puts it behind the landing point
    /// along its path, until the landing time passes.
    /// </summary>
    protected virtual Vector3 CalcPosition()
    {
        float elapsedTime = Time.realtimeSinceStartup - m_Data.t0;

        if ( !Jumping && elapsedTime < 0.0f )
            elapsedTime = 0 ;
        else if ( Jumping && 0.0f < elapsedTime )
        {
            // On landing the record restarts here with the tangent projected onto the face and
            // rescaled to length 10, and the warn marker is removed; with zero elapsed time the
            // recorded position is the landing point.
            Jumping = false ;
            m_Data.t0 = Time.realtimeSinceStartup ;
            elapsedTime = 0 ;

            Vector3 orth = Vector3.Cross( m_GeoData.m_FaceNormals[m_Data.triangle] , m_Data.tangent ) ;
            m_Data.tangent = Vector3.Cross( orth , m_GeoData.m_FaceNormals[m_Data.triangle] ) ;
            m_Data.tangent.Normalize() ;
            m_Data.tangent *= 10.0f ;

			if ( m_WarnTransform != null )
				Destroy( m_WarnTransform.gameObject );
			m_WarnTransform = null ;
        }

		return m_Data.position + m_Data.tangent * elapsedTime ;
    }

    /// <summary>
    /// Looks along the tangent with the face normal as up.
    /// </summary>
    protected virtual Quaternion CalcRotation()
    {
        Vector3 normal = m_GeoData.m_FaceNormals[m_Data.triangle];
        return Quaternion.LookRotation(m_Data.tangent, normal);
    }

    /// <summary>
    /// Projects the object through the scene camera, scales the label by depth and maps it onto the
    /// main camera, clamped to its orthographic view.
    /// </summary>
    protected void CalcLabelPosition()
    {
        Vector3 pos = Transform.position;
        // When the object and the camera lie on opposite sides of the world origin, the label is
        // pinned to the screen edge instead: the object's components along the camera's right and
        // up axes give a direction, pushed 10000 units out in camera space.
        if (Vector3.Dot(m_BattleWnd.m_SceneCamera.transform.position, pos) < 0)
        {
            pos.x = Vector3.Dot(m_BattleWnd.m_SceneCamera.transform.rotation * Vector3.right, Transform.position);
            pos.y = Vector3.Dot(m_BattleWnd.m_SceneCamera.transform.rotation * Vector3.up, Transform.position);
            pos.z = 0;
            pos.Normalize();
            pos *= 10000.0f;

            pos = m_BattleWnd.m_SceneCamera.transform.rotation * pos;
        }
        pos = m_BattleWnd.m_SceneCamera.WorldToScreenPoint(pos);
        // Depth normalised between the scene camera's clip planes sets the scale: 1 at the near
        // plane, 0.5 at the far plane, and 0.8 for a depth of 0.4.
        pos.z = Mathf.InverseLerp(m_BattleWnd.m_SceneCamera.nearClipPlane, m_BattleWnd.m_SceneCamera.farClipPlane, pos.z);
        m_Label.transform.localScale = Vector3.one * (1 - pos.z * 0.5f);
        // The label's depth is set 90% of the way from the main camera's near plane to its far
        // plane.
        pos.z = GeneralWnd<GameMainObj>.g_Self.m_MainCamera.farClipPlane - (GeneralWnd<GameMainObj>.g_Self.m_MainCamera.farClipPlane - GeneralWnd<GameMainObj>.g_Self.m_MainCamera.nearClipPlane) * 0.1f;
        pos = GeneralWnd<GameMainObj>.g_Self.m_MainCamera.ScreenToWorldPoint(pos);

        Vector2 size = new Vector2(0, m_Label.preferredHeight);
        // size.x is zero, so x is clamped to the full half-width; y is raised by 50 and kept half
        // a label height inside the view.
        pos.x = Mathf.Clamp(pos.x, -GeneralWnd<GameMainObj>.g_Self.m_MainCamera.orthographicSize * GeneralWnd<GameMainObj>.g_Self.m_MainCamera.aspect + size.x / 2, GeneralWnd<GameMainObj>.g_Self.m_MainCamera.orthographicSize * GeneralWnd<GameMainObj>.g_Self.m_MainCamera.aspect - size.x / 2);
        pos.y = Mathf.Clamp(pos.y+50, -GeneralWnd<GameMainObj>.g_Self.m_MainCamera.orthographicSize + size.y / 2, GeneralWnd<GameMainObj>.g_Self.m_MainCamera.orthographicSize - size.y / 2);

        m_Label.transform.position = pos;

        // The icon sits left of the label by half the label's scaled width plus 20, and 2 units
        // lower.
        if (m_Icon != null && m_Icon.gameObject.activeSelf)
            m_Icon.transform.position = pos + Vector3.left * (m_Label.preferredWidth * m_Label.transform.localScale.x / 2 + 20) - Vector3.up * 2;
    }

    /// <summary>
    /// Fades body and label over 0.3 s of scaled game time, unlike the realtime used elsewhere,
    /// then recycles.
    /// </summary>
    public IEnumerator Fade()
    {
        FadeParticle(true);
        // The particles are detached and already fading, so Recycle finds none to fade again.
        m_Matter0 = null;
        m_Matter1 = null;

        // Without a body material there is nothing to fade.
        if (GetMaterial() == null)
        {
            Recycle();
            yield break;
        }

        // A translucent pooled copy with the depth pass first, shared by all skinned and plain
        // mesh renderers during the fade.
        Material[] mats = new Material[2];
        mats[0] = g_DepthMat;
        mats[1] = Jalbevo.MaterialRecycler.New(GetMaterial());
        mats[1].shader = Shader.Find("Jalbevo/Transparent Diffuse");
        foreach (var r in Transform.GetComponentsInChildren<SkinnedMeshRenderer>())
            r.sharedMaterials = mats;
        foreach (var r in Transform.GetComponentsInChildren<MeshRenderer>())
            r.sharedMaterials = mats;
        
        float time = Time.time;
        while (Time.time - time < 0.3f)
        {
            m_Label.color = new Color(m_Label.color.r, m_Label.color.g, m_Label.color.b, 1.0f - (Time.time - time) / 0.3f);
            Color color = GetMaterial().GetColor("_Color");
            // Body alpha follows the label: base alpha × (1 − elapsed / 0.3).
            color.a *= m_Label.color.a;
            mats[1].SetColor("_Color", color);
            foreach (var r in Transform.GetComponentsInChildren<SpriteRenderer>())
                r.color = color;
            yield return null;
        }

        // Renderers are left with no materials; SetData assigns them again when the object is
        // reused.
        Jalbevo.Recycler<Material>.Recycle(mats[1]);
        foreach (var r in Transform.GetComponentsInChildren<SkinnedMeshRenderer>())
            r.sharedMaterials = new Material[0];
        foreach (var r in Transform.GetComponentsInChildren<MeshRenderer>())
            r.sharedMaterials = new Material[0];

        Recycle();
    }
    
    /// <summary>
    /// Detaches any particles still under the object to fade in the scene, destroys the orbit and
    /// warn containers, clears the record and returns the object to the ComponentRecycler pool;
    /// zero m_SetTime makes the next SetData snap into place.
    /// </summary>
    public virtual void Recycle()
    {
        FadeParticle(true);
        m_Data = null;
        m_SetTime = 0;
        m_RotateTime = 0;

        m_Matter0 = null;
        m_Matter1 = null;

        if (m_OrbitTransform != null)
            Destroy(m_OrbitTransform.gameObject);
        if (m_WarnTransform != null)
            Destroy(m_WarnTransform.gameObject);

        m_OrbitTransform = null;
        m_WarnTransform = null;

        ComponentRecycler<BattleObj>.Recycle(this);
    }

    /// <summary>
    /// Plays the removal effect for this record. Returns false when the window is inactive or
    /// disabled or when a matter burst was spawned, and true otherwise, including after an explode
    /// effect has started.
    /// </summary>
    public bool OnRemoved()
    {
        if (!m_BattleWnd.gameObject.activeSelf || !m_BattleWnd.enabled)
            return false;

        ParticleSystem p = null;
        // Purple and fake matter get no burst here; bullets and watch towers with a skill explode
        // instead.
        if (m_Data.color == (int)DB_StageObj.Color.BlueMatter)
            p = Instantiate(Resources.Load<ParticleSystem>("Partical/1026/1026"));
        else if (m_Data.color == (int)DB_StageObj.Color.RedMatter)
            p = Instantiate(Resources.Load<ParticleSystem>("Partical/1030/1030"));
        else if (m_Data.color == (int)DB_StageObj.Color.YellowMatter)
            p = Instantiate(Resources.Load<ParticleSystem>("Partical/1028/1028"));
        else if (m_Data.color == (int)DB_StageObj.Color.GreenMatter)
            p = Instantiate(Resources.Load<ParticleSystem>("Partical/1037/1037"));
        else if (m_Data.color == (int)DB_StageObj.Color.BrownMatter)
            p = Instantiate(Resources.Load<ParticleSystem>("Partical/1038/1038"));
        else if (m_Data.cast_skill != 0 && (IsBullet() || m_Data.color == (int)DB_StageObj.Color.WatchTower))
            CreateExplodeEffect(m_Data.cast_skill);

        if (p != null)
        {
            TalvoviaTool.SetLayerRecursively(p.gameObject, Transform.gameObject.layer);
            // The burst is placed beside this object rather than under it, so it outlives
            // recycling, and it fades through the window's coroutine.
            p.transform.parent = transform.parent;
            p.transform.position = Transform.position;
            p.transform.rotation = Transform.rotation;
            m_BattleWnd.StartCoroutine(FadeParticleCo(p));
            return false;
        }
        return true;
    }
}
