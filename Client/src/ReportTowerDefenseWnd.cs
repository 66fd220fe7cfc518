/*
 * Shows the end-of-battle report for a tower-defense run. SetData stores the server result, fills
 * the number labels and calls RefreshReward, which clones reward icons and creates particle
 * effects for the next total-kill and best-kill milestones. Awake starts StartCo, which does the
 * following in order: slides the window in, counts up the current kills, starts count-up
 * coroutines for a new server best or personal record, and then plays any milestone effect left
 * hidden. StartCo reads m_Protocol once its 0.3 s slide ends, so SetData must run before then.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ReportTowerDefenseWnd : GeneralWnd<ReportTowerDefenseWnd> {

	[SerializeField] public Text m_ServerBestText;
	[SerializeField] public Text m_SelfBestText;
	[SerializeField] public Text m_WinCountText;
	[SerializeField] public Text m_RewardText0;
	[SerializeField] public Text m_RewardText1;
	[SerializeField] public Text m_RewardText2;
	[SerializeField] public Text m_ServerBestValue;
	[SerializeField] public Text m_CurrentValue;
	[SerializeField] public Text m_SelfBestValue;
	[SerializeField] public Text m_WinCountValue;
	[SerializeField] public Text m_PreCoinObj;
	[SerializeField] public Text m_PreTicketObj;
	[SerializeField] public Image m_PreCharObj;

	/// <summary>
	/// Result message set by SetData. RefreshReward and all the coroutines read it.
	/// </summary>
	protected Jalbevo.B2C_FinishTowerDefenseBattle m_Protocol;
	/// <summary>
	/// Cloned reward icons for the two milestones. They are kept so that later RefreshReward calls
	/// reuse them instead of cloning again.
	/// </summary>
	protected GameObject m_RewardObj1 = null;
	protected GameObject m_RewardObj2 = null;
	/// <summary>
	/// Milestone effects. A non-null value blocks re-creation, and StartCo activates and plays any
	/// that are still inactive.
	/// </summary>
	protected ParticleSystem m_RewardPar1 = null;
	protected ParticleSystem m_RewardPar2 = null;

	/// <summary>
	/// Re-applies the label texts and then rebuilds the rewards. It needs SetData to have run
	/// first, since RefreshReward reads m_Protocol.
	/// </summary>
	public override void RefreshTextSelf()
	{
		base.RefreshTextSelf();
		m_ServerBestText.GetString(252U);
		m_SelfBestText.GetString(275U);
		m_WinCountText.GetString(276U);
		m_RewardText0.GetString(255U);
		RefreshReward();
	}

	/// <summary>
	/// For each stat, it looks up the achievement milestone, writes its threshold into a label,
	/// clones the matching template row (coin, ticket or character head) onto that label's row, and
	/// adds an effect.
	/// </summary>
	protected void RefreshReward()
	{
		// The total-kill milestone is found from total_kill, and a0.need is the threshold that is
		// shown.
		Jalbevo._ACHIEVE_ a0 = Jalbevo._ACHIEVE_.FindNextOrCurrent(Jalbevo._ACHIEVE_.Type.TowerDefenseTotal, m_Protocol.total_kill);
		m_RewardText1.GetString(278U, a0.need);
		if( m_RewardObj1 == null )
		{
			// The template's text or head is overwritten with the reward value before cloning, so
			// the clone carries it. A getType outside these three cases leaves m_RewardObj1 null,
			// and no icon is shown.
			switch( a0.getType )
			{
			// The clone takes x and z from the template's parent and y from the label, which puts
			// it on the label's row.
			case Jalbevo._ACHIEVE_.Get_Type.Coin		: m_PreCoinObj.text = a0.getValue.ToString(); m_RewardObj1 = Instantiate(m_PreCoinObj.transform.parent.gameObject); m_RewardObj1.transform.position = new Vector3(m_PreCoinObj.transform.parent.position.x, m_RewardText1.transform.position.y, m_PreCoinObj.transform.parent.position.z); break;
			case Jalbevo._ACHIEVE_.Get_Type.Ticket		: m_PreTicketObj.text = a0.getValue.ToString(); m_RewardObj1 = Instantiate(m_PreTicketObj.transform.parent.gameObject); m_RewardObj1.transform.position = new Vector3(m_PreTicketObj.transform.parent.position.x, m_RewardText1.transform.position.y, m_PreTicketObj.transform.parent.position.z); break;
			case Jalbevo._ACHIEVE_.Get_Type.Char		: TalvoviaTool.GetHead(m_PreCharObj, (uint)a0.getValue); m_RewardObj1 = Instantiate(m_PreCharObj.transform.parent.gameObject); m_RewardObj1.transform.position = new Vector3(m_PreCharObj.transform.parent.position.x, m_RewardText1.transform.position.y, m_PreCharObj.transform.parent.position.z); break;
			}
		}
		if( m_RewardObj1 != null )
		{
			m_RewardObj1.transform.parent = m_RewardText1.transform.parent;
			m_RewardObj1.SetActive(true);
		}
		// If achieving_total is set, the effect is created stopped and hidden so that StartCo can
		// reveal it after the count-up. Otherwise, if total kills already reach the threshold, a
		// different effect is created and plays at once. Example: total_kill 120, need 100 and
		// achieving_total false takes the second branch.
		if( m_RewardPar1 == null && m_Protocol.achieving_total )
		{
			m_RewardPar1 = Instantiate(Resources.Load<ParticleSystem>("Partical/2025/2025"));
			m_RewardPar1.gameObject.SetLayerRecursively(m_RewardText1.gameObject.layer);
			m_RewardPar1.transform.parent = m_RewardText1.transform.parent;
			m_RewardPar1.transform.localPosition = new Vector3(352.0f, 0.0f, -200.0f);
			m_RewardPar1.Stop();
			m_RewardPar1.gameObject.SetActive(false);
		}
		else if( m_RewardPar1 == null && m_Protocol.total_kill >= a0.need )
		{
			m_RewardPar1 = Instantiate(Resources.Load<ParticleSystem>("Partical/2026/2026"));
			m_RewardPar1.gameObject.SetLayerRecursively(m_RewardText1.gameObject.layer);
			m_RewardPar1.transform.parent = m_RewardText1.transform.parent;
			m_RewardPar1.transform.localPosition = new Vector3(352.0f, 0.0f, -200.0f);
		}

		// The lookup uses old_record when it is positive and falls back to best_kill otherwise.
		// Example: old_record 40 and best_kill 55 look up the milestone for 40, while the effect
		// test below compares 55 against that milestone's need.
		Jalbevo._ACHIEVE_ a1 = Jalbevo._ACHIEVE_.FindNextOrCurrent(Jalbevo._ACHIEVE_.Type.TowerDefenseMax, m_Protocol.old_record > 0 ? m_Protocol.old_record : m_Protocol.best_kill);
		m_RewardText2.text = TalvoviaTool.GetString(277U, a1.need);
		if( m_RewardObj2 == null )
		{
			switch( a1.getType )
			{
				case Jalbevo._ACHIEVE_.Get_Type.Coin		: m_PreCoinObj.text = a1.getValue.ToString(); m_RewardObj2 = Instantiate(m_PreCoinObj.transform.parent.gameObject); m_RewardObj2.transform.position = new Vector3(m_PreCoinObj.transform.parent.position.x, m_RewardText2.transform.position.y, m_PreCoinObj.transform.parent.position.z); break;
				case Jalbevo._ACHIEVE_.Get_Type.Ticket		: m_PreTicketObj.text = a1.getValue.ToString(); m_RewardObj2 = Instantiate(m_PreTicketObj.transform.parent.gameObject); m_RewardObj2.transform.position = new Vector3(m_PreTicketObj.transform.parent.position.x, m_RewardText2.transform.position.y, m_PreTicketObj.transform.parent.position.z); break;
				case Jalbevo._ACHIEVE_.Get_Type.Char		: TalvoviaTool.GetHead(m_PreCharObj, (uint)a1.getValue); m_RewardObj2 = Instantiate(m_PreCharObj.transform.parent.gameObject); m_RewardObj2.transform.position = new Vector3(m_PreCharObj.transform.parent.position.x, m_RewardText2.transform.position.y, m_PreCharObj.transform.parent.position.z); break;
			}
		}
		if( m_RewardObj2 != null )
		{
			m_RewardObj2.transform.parent = m_RewardText2.transform.parent;
			m_RewardObj2.SetActive(true);
		}
		// This uses the same hidden-versus-immediate effect choice as the total-kill milestone,
		// keyed on achieving_best.
		if( m_RewardPar2 == null && m_Protocol.achieving_best )
		{
			m_RewardPar2 = Instantiate(Resources.Load<ParticleSystem>("Partical/2025/2025"));
			m_RewardPar2.gameObject.SetLayerRecursively(m_RewardText2.gameObject.layer);
			m_RewardPar2.transform.parent = m_RewardText2.transform.parent;
			m_RewardPar2.transform.localPosition = new Vector3(352.0f, 0.0f, -200.0f);
			m_RewardPar2.Stop();
			m_RewardPar2.gameObject.SetActive(false);
		}
		else if( m_RewardPar2 == null && m_Protocol.best_kill >= a1.need )
		{
			m_RewardPar2 = Instantiate(Resources.Load<ParticleSystem>("Partical/2026/2026"));
			m_RewardPar2.gameObject.SetLayerRecursively(m_RewardText2.gameObject.layer);
			m_RewardPar2.transform.parent = m_RewardText2.transform.parent;
			m_RewardPar2.transform.localPosition = new Vector3(352.0f, 0.0f, -200.0f);
		}
	}

	/// <summary>
	/// The intro coroutine is hosted by the g_Self of GeneralWnd&lt;ReportWnd&gt; rather than by
	/// this component, so it runs on that object.
	/// </summary>
	protected void Awake()
	{
		GeneralWnd<ReportWnd>.g_Self.StartCoroutine(StartCo());
	}

	protected IEnumerator StartCo()
	{
		// The window slides in from x = 640 to its placed position over 0.3 s. The exponent 0.4
		// eases the motion out: at 0.15 s, t = 0.5^0.4 ≈ 0.76.
		Vector3 from = new Vector3(640.0f, transform.position.y, transform.position.z), to = transform.position;
		float now = Time.time;
		while( Time.time - now < 0.3f )
		{
			float t = Mathf.Pow((Time.time - now) / 0.3f, 0.4f);
			transform.position = Vector3.Lerp(from, to, t);
			yield return null;
		}
		transform.position = to;

		// The count-up runs only for wins with at least 10 kills, which matches SetData showing
		// "0" in that case. Otherwise the final value is simply written.
		if( m_Protocol.win && m_Protocol.current_kill >= 10 )
		{
			yield return new WaitForSeconds(0.7f);
			int from1 = 0, to1 = m_Protocol.current_kill; now = Time.time;
			while( Time.time - now < 0.4f )
			{
				float t = (Time.time - now) / 0.4f;
				// The value is a linear lerp truncated to int. Example: 25 kills at 0.2 s shows
				// (int)12.5 = 12.
				m_CurrentValue.text = ((int)Mathf.Lerp(from1, to1, t)).ToString();
				yield return null;
			}
		}
		m_CurrentValue.text = m_Protocol.current_kill.ToString();

		// Both count-ups run on this component in parallel with the rest of StartCo.
		if( m_Protocol.win && m_Protocol.current_kill > m_Protocol.server_best_kill )
		{
			StartCoroutine(NewRankCo(m_Protocol.server_best_kill, m_Protocol.best_kill));
		}
		if( m_Protocol.win && m_Protocol.old_record > 0 )
		{
			StartCoroutine(NewRecordCo(m_Protocol.old_record, m_Protocol.best_kill));
		}
        if( m_Protocol.win )
		{
			// The milestone effects wait 0.4 s, the length of a count-up, when best_kill beats the
			// server best or old_record is positive.
			if( m_Protocol.best_kill > m_Protocol.server_best_kill || m_Protocol.old_record > 0 )
			{
				yield return new WaitForSeconds(0.4f);
			}
		}
		// Only inactive effects are started here, which are the ones RefreshReward created hidden.
		// Effects created active are already playing.
		if( m_RewardPar1 != null && !m_RewardPar1.gameObject.activeSelf )
		{
			m_RewardPar1.gameObject.SetActive(true);
			m_RewardPar1.Play();
		}
		if( m_RewardPar2 != null && !m_RewardPar2.gameObject.activeSelf )
		{
			m_RewardPar2.gameObject.SetActive(true);
			m_RewardPar2.Play();
		}
	}

	/// <summary>
	/// Counts the server-best label from `from` to `to`. Because t divides by 0.4 throughout, the
	/// first loop ends near t = 0.75, where the first burst spawns, and the second loop carries t
	/// to 1. A second effect is then added, and the first is destroyed once it stops playing. The
	/// second stays parented to the label.
	/// </summary>
	protected IEnumerator NewRankCo(int from, int to)
	{
		float now = Time.time;
		while( Time.time - now < 0.3f )
		{
			float t = (Time.time - now) / 0.4f;
			m_ServerBestValue.text = ((int)Mathf.Lerp(from, to, t)).ToString();
			yield return null;
		}
		ParticleSystem par1 = Instantiate(Resources.Load<ParticleSystem>("Partical/2022/2022"));
		par1.gameObject.SetLayerRecursively(m_ServerBestValue.gameObject.layer);
		par1.transform.parent = m_ServerBestValue.transform;
		par1.transform.localPosition = new Vector3(-67.0f, 0.0f, -100.0f);
		while( Time.time - now < 0.4f )
		{
			float t = (Time.time - now) / 0.4f;
			m_ServerBestValue.text = ((int)Mathf.Lerp(from, to, t)).ToString();
			yield return null;
		}
		m_ServerBestValue.text = to.ToString();

		ParticleSystem par2 = Instantiate(Resources.Load<ParticleSystem>("Partical/2023/2023"));
		par2.gameObject.SetLayerRecursively(m_ServerBestValue.gameObject.layer);
		par2.transform.parent = m_ServerBestValue.transform;
		par2.transform.localPosition = new Vector3(10.0f, -23.0f, 0.0f);
		while( par1.isPlaying )
		{
			yield return null;
		}
		Destroy(par1.gameObject);
	}

	/// <summary>
	/// This is the same sequence applied to the personal-best label. StartCo passes old_record as
	/// the start value and best_kill as the end value.
	/// </summary>
	protected IEnumerator NewRecordCo(int from, int to)
	{
		float now = Time.time;
		while( Time.time - now < 0.3f )
		{
			float t = (Time.time - now) / 0.4f;
			m_SelfBestValue.text = ((int)Mathf.Lerp(from, to, t)).ToString();
			yield return null;
		}
		ParticleSystem par1 = Instantiate(Resources.Load<ParticleSystem>("Partical/2022/2022"));
		par1.gameObject.SetLayerRecursively(m_SelfBestValue.gameObject.layer);
		par1.transform.parent = m_SelfBestValue.transform;
		par1.transform.localPosition = new Vector3(-67.0f, 0.0f, -100.0f);
		while( Time.time - now < 0.4f )
		{
			float t = (Time.time - now) / 0.4f;
			m_SelfBestValue.text = ((int)Mathf.Lerp(from, to, t)).ToString();
			yield return null;
		}
		m_SelfBestValue.text = to.ToString();

		ParticleSystem par2 = Instantiate(Resources.Load<ParticleSystem>("Partical/2023/2023"));
		par2.gameObject.SetLayerRecursively(m_SelfBestValue.gameObject.layer);
		par2.transform.parent = m_SelfBestValue.transform;
		par2.transform.localPosition = new Vector3(10.0f, -23.0f, 0.0f);
		while( par1.isPlaying )
		{
			yield return null;
		}
		Destroy(par1.gameObject);
	}

	/// <summary>
	/// Stores the result and shows the starting values. The self-best label shows the previous
	/// record when old_record is positive so that NewRecordCo can count up from it. Current kills
	/// show "0" when StartCo will count them up.
	/// </summary>
	public void SetData(Jalbevo.B2C_FinishTowerDefenseBattle protocol)
	{
		m_Protocol = protocol;
		m_ServerBestValue.text = m_Protocol.server_best_kill.ToString();
		m_SelfBestValue.text = m_Protocol.old_record > 0 ? m_Protocol.old_record.ToString() : m_Protocol.best_kill.ToString();
		m_WinCountValue.text = m_Protocol.total_kill.ToString();
		m_CurrentValue.text = m_Protocol.current_kill >= 10 ? "0" : m_Protocol.current_kill.ToString();
		RefreshReward();
	}
}
