/*
 * Shows a ranking window with weekly Friend, Player and Country leaderboards (this week or last
 * week) and per-mode Activity leaderboards. Tab and week buttons go through ChangePage, then
 * ChangeWeek or ChangeActivity, which start a load coroutine on the GameMainObj singleton. The
 * coroutine uses the cached result in GData.g_PlayerData while its expire time is still ahead.
 * Otherwise it clears that cache field, sends a request, shows the loading window and polls the
 * field for up to 10 seconds, falling back to an empty list and a tip. The SetData overloads
 * rebuild the row objects in m_Objs, and UI_Scroll enables and refreshes only the rows inside the
 * visible band.
 */
using Jalbevo;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class RankWnd : GeneralWnd<RankWnd>
{
    /// <summary>
    /// Friend, Player and Country each have a this-week and a last-week list; Activity instead
    /// lists results for one stage mode, chosen through m_Mode.
    /// </summary>
    public enum Page
    {
        Friend,
        Player,
        Country,
        Activity
    }

    /// <summary>
    /// The last tab passed to ChangePage. SetCurrentRank reads it to pick the country layout, and
    /// ChangeWeek reuses it to decide which list to load.
    /// </summary>
    public Page m_Page
    {
        get; protected set;
    }
    /// <summary>
    /// Set only by ChangeActivity. RefreshTextSelf uses it to relabel the current-activity button,
    /// and UI_OtherActivityBtn hands it to the activity dialog.
    /// </summary>
    public B2C_CreateBattle.Mode m_Mode
    {
        get; protected set;
    }

    public Text m_Title;
    public Button m_FriendBtn;
    public Button m_PlayerBtn;
    public Button m_CountryBtn;
    public Button m_ActivityBtn;
    /// <summary>
    /// Tab background sprites: ChangePage gives m_Select to the chosen tab and m_Unselect to the
    /// other three.
    /// </summary>
    public Sprite m_Select;
    public Sprite m_Unselect;

    /// <summary>
    /// Shader put on the runtime material copies that make the unselected week button look gray.
    /// </summary>
    public Shader m_GrayShader;
    public Button m_ThisWeekBtn;
    public Button m_LastWeekBtn;
    public Button m_CurrentActivityBtn;
    public Button m_OtherActivityBtn;
    public Text m_CurrentRank;
    public Image m_CurrentCountry;
    public Text m_Deadline;
    public ScrollRect m_Scroll;
    /// <summary>
    /// Parent of every row object; each SetData sets its height to 94 units per row so the scroll
    /// range matches the list length.
    /// </summary>
    public RectTransform m_Layout;

    /// <summary>
    /// Row prefabs, one per list type. Only the first row of each of the five columns is
    /// instantiated from a prefab; later rows in that column are copied from the row before.
    /// </summary>
    public CountryRankObj   m_PreCountryRankObj;
    public PlayerRankObj    m_PrePlayerRankObj;
    public IrairabouRankObj m_PreIrairabouRankObj;
    public CollectCoinRankObj m_PreCollectCoinRankObj;
    public TowerDefenseRankObj m_PreTowerDefenseObj;

    /// <summary>
    /// One gray copy per source material, keyed by the original. Entries are created on demand and
    /// destroyed in OnDestroy.
    /// </summary>
    protected Dictionary<Material, Material> m_GrayMats = new Dictionary<Material, Material>();
    /// <summary>
    /// Rows of the list currently shown, in creation order. That order is column by column (indices
    /// 0, 5, 10, … then 1, 6, 11, …), not rank order. Cleared at the start of each SetData.
    /// </summary>
    protected List<GeneralObj> m_Objs = new List<GeneralObj>();

    /// <summary>
    /// Returns the cached gray copy of src, or creates one by copying src and swapping in
    /// m_GrayShader. Repeated calls with the same material therefore share one instance and never
    /// allocate again.
    /// </summary>
    private Material GetGrayMaterial(Material src)
    {
        Material dst;
        if (!m_GrayMats.TryGetValue(src, out dst))
        {
            dst = new Material(src);
            dst.shader = m_GrayShader;
            m_GrayMats.Add(src, dst);
        }
        return dst;
    }
    /// <summary>
    /// Turns each image gray by giving it the gray copy of its default material, or back to normal
    /// by restoring that default material. Calling it again with the same flag has no further
    /// effect.
    /// </summary>
    private void SetGrayImage(bool gray, params Image[] Imgs)
    {
        foreach (Image img in Imgs)
        {
            if (gray)
                img.material = GetGrayMaterial(img.defaultMaterial);
            else
                img.material = img.defaultMaterial;
        }
    }

    protected override void Ini()
    {
        base.Ini();

        // The window opens on the Country tab, which through ChangePage loads this week's country
        // list.
        ChangePage(Page.Country);
    }
    /// <summary>
    /// Records the tab, updates all four tab sprites so exactly one shows selected, then starts
    /// loading the list for that tab.
    /// </summary>
    protected void ChangePage(Page page)
    {
        m_Page = page;
        (m_FriendBtn.targetGraphic as Image).sprite = page == Page.Friend ? m_Select : m_Unselect;
        (m_PlayerBtn.targetGraphic as Image).sprite = page == Page.Player ? m_Select : m_Unselect;
        (m_CountryBtn.targetGraphic as Image).sprite = page == Page.Country ? m_Select : m_Unselect;
        (m_ActivityBtn.targetGraphic as Image).sprite = page == Page.Activity ? m_Select : m_Unselect;

        // Weekly tabs always start on "this week", whichever week was showing before.
        if (page != Page.Activity)
        {
            ChangeWeek(true);
        }
        else
        {
            // Picks the first stage that reports IsActivity and shows that mode's list.
            _STAGE_ stage = XmlData<uint, _STAGE_>.First((_STAGE_ data) => data.IsActivity()); ChangeActivity(stage.m_Mode);
        }
    }
    /// <summary>
    /// Hides the activity buttons, shows the two week buttons, grays the one not chosen, and loads
    /// m_Page's list for that week.
    /// </summary>
    protected void ChangeWeek(bool this_week)
    {
        m_CurrentActivityBtn.gameObject.SetActive(false);
        m_OtherActivityBtn.gameObject.SetActive(false);
        m_ThisWeekBtn.gameObject.SetActive(true);
        m_LastWeekBtn.gameObject.SetActive(true);
        // With this_week true, the this-week button keeps its normal material and the last-week
        // button goes gray; false swaps the two.
        SetGrayImage(!this_week, m_ThisWeekBtn.targetGraphic as Image);
        SetGrayImage(this_week, m_LastWeekBtn.targetGraphic as Image);

        // The coroutine runs on the GameMainObj singleton rather than on this window, so Unity
        // does not stop it when this window is destroyed or deactivated.
        GeneralWnd<GameMainObj>.g_Self.StartCoroutine(LoadOrRequestData(m_Page, this_week));
    }
    /// <summary>
    /// Stores the mode, labels the current-activity button with that stage's name in the current
    /// language, and swaps the week buttons for the activity buttons.
    /// </summary>
    public void ChangeActivity(B2C_CreateBattle.Mode mode)
    {
        m_Mode = mode;
        _STAGE_ stage = XmlData<uint, _STAGE_>.First((_STAGE_ data) => data.m_Mode == mode);
        m_CurrentActivityBtn.GetComponentInChildren<Text>().text = stage.name[GameMainObj.GetLanguage];
        m_CurrentActivityBtn.gameObject.SetActive(true);
        m_OtherActivityBtn.gameObject.SetActive(true);
        m_ThisWeekBtn.gameObject.SetActive(false);
        m_LastWeekBtn.gameObject.SetActive(false);

        // Only these three modes start a load. For any other mode the buttons change but the list
        // keeps whatever it showed before.
        if (mode == B2C_CreateBattle.Mode.Irairabou)
        {
            GeneralWnd<GameMainObj>.g_Self.StartCoroutine(LoadOrRequestIrairabou());
        }
        else if (mode == B2C_CreateBattle.Mode.CollectCoin)
        {
            GeneralWnd<GameMainObj>.g_Self.StartCoroutine(LoadOrRequestCollectCoin());
        }
        else if (mode == B2C_CreateBattle.Mode.TowerDefense)
        {
            GeneralWnd<GameMainObj>.g_Self.StartCoroutine(LoadOrRequestTowerDefense());
        }
    }

    /// <summary>
    /// Enables only rows whose stored y lies inside a band that follows the scroll position, then
    /// refreshes those rows. With value.y = 1 (top), fCenter = -376, so rows with y between -456
    /// and 0 (indices 0–3) are enabled. With 20 rows and value.y = 0, fCenter = -1880, so the band
    /// (-1960, -1504) enables indices 16–19.
    /// </summary>
    public void UI_Scroll(Vector2 value)
    {
        // Linear between 376 at the top and 94 per row times the row count at the bottom, negated
        // because rows are placed at negative y.
        float fCenter = -Mathf.Lerp(m_Objs.Count * 94, 94 * 4, value.y);
        float fMin = fCenter - 80;
        float fMax = fCenter + 94 * 4;
        foreach (var obj in m_Objs)
        {
            // Each row type is cast separately because m_Position is read from the concrete class;
            // a type not listed here keeps its current enabled state.
            if (obj is CountryRankObj)
            {
                var item = obj as CountryRankObj;
                item.enabled = (item.m_Position.y > fMin && item.m_Position.y < fMax);
            }
            else if (obj is PlayerRankObj)
            {
                var item = obj as PlayerRankObj;
                item.enabled = (item.m_Position.y > fMin && item.m_Position.y < fMax);
            }
            else if (obj is IrairabouRankObj)
            {
                var item = obj as IrairabouRankObj;
                item.enabled = (item.m_Position.y > fMin && item.m_Position.y < fMax);
            }
            else if (obj is CollectCoinRankObj)
            {
                var item = obj as CollectCoinRankObj;
                item.enabled = (item.m_Position.y > fMin && item.m_Position.y < fMax);
            }
            else if (obj is TowerDefenseRankObj)
            {
                var item = obj as TowerDefenseRankObj;
                item.enabled = (item.m_Position.y > fMin && item.m_Position.y < fMax);
            }

            // Refresh runs only for rows that are enabled after the band test, so rows outside the
            // band are not updated while scrolling.
            if (obj.enabled)
            {
                obj.Refresh();
            }
        }
    }

    /// <summary>
    /// Destroys every child of m_Layout and rebuilds the country list, then remembers the rank of
    /// the entry whose country matches the player's account country. An empty ranks array leaves
    /// the list empty and shows "--" as the rank.
    /// </summary>
    public void SetData(M2C_RankCountry protocol)
    {
        m_Objs.Clear();
        foreach (Transform child in m_Layout)
        {
            Destroy(child.gameObject);
        }

        int current_rank = 0;
        // 94 units per row; for example, 12 ranks give a height of 1128.
        m_Layout.sizeDelta = new Vector2(0, 94 * protocol.ranks.Length);
        // Rows are built in five columns. Column x covers indices x, x+5, x+10, …; with 12 ranks,
        // column 0 builds 0, 5 and 10, and column 2 builds 2 and 7.
        for (int x = 0; x < 5; ++x)
        {
            CountryRankObj item = null;
            for (int y = 0; ; ++y)
            {
                // Each row's y depends only on its index: -92 - 94 × index, so index 0 sits at -92
                // and index 5 at -562.
                int index = y * 5 + x;
                if (index >= protocol.ranks.Length)
                    break;

                // The first row of a column is instantiated from the prefab and is the only one
                // whose transform is placed and shown here.
                if (item == null)
                {
                    item = GeneralObj.CreateObj<CountryRankObj>(m_Layout, m_PreCountryRankObj);
                    item.m_Position = new Vector3(140, -92 - 94 * index, 0);
                    item.transform.localPosition = item.m_Position;
                    item.ObjShow(true);
                }
                else
                {
                    // Later rows come from Copy() of the previous row and only record m_Position.
                    // They start disabled, and UI_Scroll then decides which of them to enable.
                    item = item.Copy();
                    item.m_Position = new Vector3(140, -92 - 94 * index, 0);
                    item.enabled = false;
                }

                item.ThisWeek = protocol.this_week;
                item.SetData(protocol.ranks[index]);
                m_Objs.Add(item);

                // If no entry matches, current_rank stays 0 and SetCurrentRank shows "--".
                if (protocol.ranks[index].country == GData.g_PlayerData.GetAccountData.country)
                {
                    current_rank = protocol.ranks[index].rank;
                }
            }
        }
        // Applies visibility for the current scroll position at once, because a newly built list
        // has most rows disabled.
        UI_Scroll(m_Scroll.normalizedPosition);
        SetCurrentRank(current_rank);
    }
    /// <summary>
    /// Same column layout as the country list; the player's own rank comes straight from
    /// protocol.rank instead of being searched for.
    /// </summary>
    public void SetData(M2C_RankPlayer protocol)
    {
        m_Objs.Clear();
        foreach (Transform child in m_Layout)
        {
            Destroy(child.gameObject);
        }

        m_Layout.sizeDelta = new Vector2(0, 94 * protocol.ranks.Length);
        for (int x = 0; x < 5; ++x)
        {
            PlayerRankObj item = null;
            for (int y = 0; ; ++y)
            {
                int index = y * 5 + x;
                if (index >= protocol.ranks.Length)
                    break;

                if (item == null)
                {
                    item = GeneralObj.CreateObj<PlayerRankObj>(m_Layout, m_PrePlayerRankObj);
                    item.m_Position = new Vector3(140, -92 - 94 * index, 0);
                    item.transform.localPosition = item.m_Position;
                    item.ObjShow(true);
                }
                else
                {
                    item = item.Copy();
                    item.m_Position = new Vector3(140, -92 - 94 * index, 0);
                    item.enabled = false;
                }

                item.ThisWeek = protocol.this_week;
                item.SetData(protocol.ranks[index]);
                m_Objs.Add(item);
            }
        }
        UI_Scroll(m_Scroll.normalizedPosition);
        SetCurrentRank(protocol.rank);
    }
    /// <summary>
    /// Friend rows use the player row prefab. The player's rank is found by matching the account
    /// aid among the entries.
    /// </summary>
    public void SetData(M2C_RankFriend protocol)
    {
        m_Objs.Clear();
        foreach (Transform child in m_Layout)
        {
            Destroy(child.gameObject);
        }

        int current_rank = 0;
        m_Layout.sizeDelta = new Vector2(0, 94 * protocol.ranks.Length);
        for (int x = 0; x < 5; ++x)
        {
            PlayerRankObj item = null;
            for (int y = 0; ; ++y)
            {
                int index = y * 5 + x;
                if (index >= protocol.ranks.Length)
                    break;

                if (item == null)
                {
                    item = GeneralObj.CreateObj<PlayerRankObj>(m_Layout, m_PrePlayerRankObj);
                    item.m_Position = new Vector3(140, -92 - 94 * index, 0);
                    item.transform.localPosition = item.m_Position;
                    item.ObjShow(true);
                }
                else
                {
                    item = item.Copy();
                    item.m_Position = new Vector3(140, -92 - 94 * index, 0);
                    item.enabled = false;
                }

                item.ThisWeek = protocol.this_week;
                item.SetData(protocol.ranks[index]);
                m_Objs.Add(item);

                if (protocol.ranks[index].aid == GData.g_PlayerData.GetAccountData.aid)
                {
                    // The entry holds both weeks' ranks, and the protocol's this_week flag decides
                    // which one is shown.
                    current_rank = protocol.this_week ? protocol.ranks[index].this_rank : protocol.ranks[index].last_rank;
                }
            }
        }
        UI_Scroll(m_Scroll.normalizedPosition);
        SetCurrentRank(current_rank);
    }
    /// <summary>
    /// Mode lists carry no this/last-week flag; otherwise they are built like the weekly lists,
    /// with the rank taken from protocol.rank.
    /// </summary>
    public void SetData(M2C_RankIrairabou protocol)
    {
        m_Objs.Clear();
        foreach (Transform child in m_Layout)
        {
            Destroy(child.gameObject);
        }

        m_Layout.sizeDelta = new Vector2(0, 94 * protocol.ranks.Length);
        for (int x = 0; x < 5; ++x)
        {
            IrairabouRankObj item = null;
            for (int y = 0; ; ++y)
            {
                int index = y * 5 + x;
                if (index >= protocol.ranks.Length)
                    break;

                if (item == null)
                {
                    item = GeneralObj.CreateObj<IrairabouRankObj>(m_Layout, m_PreIrairabouRankObj);
                    item.m_Position = new Vector3(140, -92 - 94 * index, 0);
                    item.transform.localPosition = item.m_Position;
                    item.ObjShow(true);
                }
                else
                {
                    item = item.Copy();
                    item.m_Position = new Vector3(140, -92 - 94 * index, 0);
                    item.enabled = false;
                }

                item.SetData(protocol.ranks[index]);
                m_Objs.Add(item);
            }
        }
        UI_Scroll(m_Scroll.normalizedPosition);
        SetCurrentRank(protocol.rank);
    }
    /// <summary>
    /// Same build as the Irairabou list, using the CollectCoin prefab and row type.
    /// </summary>
    public void SetData(M2C_RankCollectCoin protocol)
    {
        m_Objs.Clear();
        foreach (Transform child in m_Layout)
        {
            Destroy(child.gameObject);
        }

        m_Layout.sizeDelta = new Vector2(0, 94 * protocol.ranks.Length);
        for (int x = 0; x < 5; ++x)
        {
            CollectCoinRankObj item = null;
            for (int y = 0; ; ++y)
            {
                int index = y * 5 + x;
                if (index >= protocol.ranks.Length)
                    break;

                if (item == null)
                {
                    item = GeneralObj.CreateObj<CollectCoinRankObj>(m_Layout, m_PreCollectCoinRankObj);
                    item.m_Position = new Vector3(140, -92 - 94 * index, 0);
                    item.transform.localPosition = item.m_Position;
                    item.ObjShow(true);
                }
                else
                {
                    item = item.Copy();
                    item.m_Position = new Vector3(140, -92 - 94 * index, 0);
                    item.enabled = false;
                }

                item.SetData(protocol.ranks[index]);
                m_Objs.Add(item);
            }
        }
        UI_Scroll(m_Scroll.normalizedPosition);
        SetCurrentRank(protocol.rank);
    }
    /// <summary>
    /// Same build as the Irairabou list, using the TowerDefense prefab and row type.
    /// </summary>
    public void SetData(M2C_RankTowerDefense protocol)
    {
        m_Objs.Clear();
        foreach (Transform child in m_Layout)
        {
            Destroy(child.gameObject);
        }

        m_Layout.sizeDelta = new Vector2(0, 94 * protocol.ranks.Length);
        for (int x = 0; x < 5; ++x)
        {
            TowerDefenseRankObj item = null;
            for (int y = 0; ; ++y)
            {
                int index = y * 5 + x;
                if (index >= protocol.ranks.Length)
                    break;

                if (item == null)
                {
                    item = GeneralObj.CreateObj<TowerDefenseRankObj>(m_Layout, m_PreTowerDefenseObj);
                    item.m_Position = new Vector3(140, -92 - 94 * index, 0);
                    item.transform.localPosition = item.m_Position;
                    item.ObjShow(true);
                }
                else
                {
                    item = item.Copy();
                    item.m_Position = new Vector3(140, -92 - 94 * index, 0);
                    item.enabled = false;
                }

                item.SetData(protocol.ranks[index]);
                m_Objs.Add(item);
            }
        }
        UI_Scroll(m_Scroll.normalizedPosition);
        SetCurrentRank(protocol.rank);
    }
    /// <summary>
    /// Shows the player's rank, or "--" when rank is 0. On the Country tab the text is shifted 50
    /// units right and the account's country flag is shown next to it; every other tab hides the
    /// flag and centers the text.
    /// </summary>
    protected void SetCurrentRank(int rank)
    {
        if (m_Page == Page.Country)
        {
            if (rank == 0)
                TalvoviaTool.GetString(m_CurrentRank, 129, "--");
            else
                TalvoviaTool.GetString(m_CurrentRank, 129, rank);
            m_CurrentRank.transform.localPosition = Vector3.right * 50;
            TalvoviaTool.GetCountry(m_CurrentCountry, GData.g_PlayerData.GetAccountData.country);
            m_CurrentCountry.enabled = true;
        }
        else
        {
            if (rank == 0)
                TalvoviaTool.GetString(m_CurrentRank, 128, "--");
            else
                TalvoviaTool.GetString(m_CurrentRank, 128, rank);
            m_CurrentRank.transform.localPosition = Vector3.zero;
            m_CurrentCountry.enabled = false;
        }
    }

    /// <summary>
    /// Handles one of the six weekly lists: uses the cache while it is fresh, or requests it and
    /// waits. The Activity page matches none of the branches, leaves send null, and ends at once.
    /// </summary>
    protected IEnumerator LoadOrRequestData(Page page, bool this_week)
    {
        ProtocolData send = null;
        // A cached list counts as fresh only while GetTime() is earlier than its expire value; a
        // null or expired list falls through to a request.
        if (page == Page.Country && this_week)
        {
            if (GData.g_PlayerData.m_RankCountryThisWeek != null && GData.g_PlayerData.GetTime() < GData.g_PlayerData.m_RankCountryThisWeek.expire)
            {
                SetData(GData.g_PlayerData.m_RankCountryThisWeek);
                yield break;
            }
            send = new C2M_RankCountry { this_week = this_week };
        }
        else if (page == Page.Country && !this_week)
        {
            if (GData.g_PlayerData.m_RankCountryLastWeek != null && GData.g_PlayerData.GetTime() < GData.g_PlayerData.m_RankCountryLastWeek.expire)
            {
                SetData(GData.g_PlayerData.m_RankCountryLastWeek);
                yield break;
            }
            send = new C2M_RankCountry { this_week = this_week };
        }
        else if (page == Page.Player && this_week)
        {
            if (GData.g_PlayerData.m_RankPlayerThisWeek != null && GData.g_PlayerData.GetTime() < GData.g_PlayerData.m_RankPlayerThisWeek.expire)
            {
                SetData(GData.g_PlayerData.m_RankPlayerThisWeek);
                yield break;
            }
            send = new C2M_RankPlayer { aid = GData.g_PlayerData.GetAccountData.aid, this_week = this_week };
        }
        else if (page == Page.Player && !this_week)
        {
            if (GData.g_PlayerData.m_RankPlayerLastWeek != null && GData.g_PlayerData.GetTime() < GData.g_PlayerData.m_RankPlayerLastWeek.expire)
            {
                SetData(GData.g_PlayerData.m_RankPlayerLastWeek);
                yield break;
            }
            send = new C2M_RankPlayer { aid = GData.g_PlayerData.GetAccountData.aid, this_week = this_week };
        }
        else if (page == Page.Friend && this_week)
        {
            if (GData.g_PlayerData.m_RankFriendThisWeek != null && GData.g_PlayerData.GetTime() < GData.g_PlayerData.m_RankFriendThisWeek.expire)
            {
                SetData(GData.g_PlayerData.m_RankFriendThisWeek);
                yield break;
            }
            else if (Facebook.Unity.FB.IsLoggedIn)
            {
                send = new C2M_RankFriend { this_week = this_week, aid = GData.g_PlayerData.GetAccountData.aid, token = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, fb_uid = GData.g_PlayerData.GetAccountData.fb_uid };
            }
            else
            {
                send = new C2M_RankFriend { this_week = this_week, aid = GData.g_PlayerData.GetAccountData.aid, token = string.Empty, fb_uid = string.Empty };
            }
        }
        else if (page == Page.Friend && !this_week)
        {
            if (GData.g_PlayerData.m_RankFriendLastWeek != null && GData.g_PlayerData.GetTime() < GData.g_PlayerData.m_RankFriendLastWeek.expire)
            {
                SetData(GData.g_PlayerData.m_RankFriendLastWeek);
                yield break;
            }
            else if (Facebook.Unity.FB.IsLoggedIn)
            {
                send = new C2M_RankFriend { this_week = this_week, aid = GData.g_PlayerData.GetAccountData.aid, token = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, fb_uid = GData.g_PlayerData.GetAccountData.fb_uid };
            }
            else
            {
                send = new C2M_RankFriend { this_week = this_week, aid = GData.g_PlayerData.GetAccountData.aid, token = string.Empty, fb_uid = string.Empty };
            }
        }
        if (send == null)
            yield break;

        // Real time is used so the 10-second timeout ignores Time.timeScale. It is taken before
        // the send, so the network wait also counts against the timeout.
        float now = Time.realtimeSinceStartup;
        // Clearing the matching cache field before sending lets the polling below tell a new
        // result from the old one. This coroutine never assigns the field itself.
        if (page == Page.Country && this_week)
        {
            GData.g_PlayerData.m_RankCountryThisWeek = null;
        }
        else if (page == Page.Country && !this_week)
        {
            GData.g_PlayerData.m_RankCountryLastWeek = null;
        }
        else if (page == Page.Player && this_week)
        {
            GData.g_PlayerData.m_RankPlayerThisWeek = null;
        }
        else if (page == Page.Player && !this_week)
        {
            GData.g_PlayerData.m_RankPlayerLastWeek = null;
        }
        else if (page == Page.Friend && this_week)
        {
            GData.g_PlayerData.m_RankFriendThisWeek = null;
        }
        else if (page == Page.Friend && !this_week)
        {
            GData.g_PlayerData.m_RankFriendLastWeek = null;
        }
        // Send returns a result whose state stays WAIT until the send finishes, and the coroutine
        // polls it once per frame.
        NetworkResult result = NetworkTask.ConnMain.Send(send);

        // Reuses an existing loading window if one is open, and creates one only when none exists.
        if (GeneralWnd<LoadingWnd>.g_Self == null)
        {
            GeneralWnd<LoadingWnd>.g_Self = GeneralWnd<LoadingWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/LoadingWnd/LoadingWnd");
        }
        GeneralWnd<LoadingWnd>.g_Self.ObjShow(true);
        while (result.state == NetworkResult.State.WAIT)
        {
            yield return null;
        }
        // On a send failure the list is cleared by showing an empty protocol, the loading window
        // is closed, and a tip is shown.
        if (result.state == NetworkResult.State.FAIL)
        {
            if (page == Page.Country)
            {
                SetData(new M2C_RankCountry());
                GeneralWnd<LoadingWnd>.DestroyWnd();
                TipWnd.Create(TalvoviaTool.GetString(7), null);
            }
            else if (page == Page.Player)
            {
                SetData(new M2C_RankPlayer());
                GeneralWnd<LoadingWnd>.DestroyWnd();
                TipWnd.Create(TalvoviaTool.GetString(7), null);
            }
            else if (page == Page.Friend)
            {
                SetData(new M2C_RankPlayer());
                GeneralWnd<LoadingWnd>.DestroyWnd();
                TipWnd.Create(TalvoviaTool.GetString(7), null);
            }
            yield break;
        }

        // After a successful send, waits frame by frame until the matching cache field is filled
        // or 10 seconds have passed since `now`.
        if (page == Page.Country && this_week)
        {
            while (Time.realtimeSinceStartup - now < 10.0f && GData.g_PlayerData.m_RankCountryThisWeek == null)
            {
                yield return null;
            }
            // Timeout handling matches send failure: empty list, loading window closed, tip shown.
            if (GData.g_PlayerData.m_RankCountryThisWeek == null)
            {
                SetData(new M2C_RankCountry());
                GeneralWnd<LoadingWnd>.DestroyWnd();
                TipWnd.Create(TalvoviaTool.GetString(7), null);
                yield break;
            }
        }
        else if (page == Page.Country && !this_week)
        {
            while (Time.realtimeSinceStartup - now < 10.0f && GData.g_PlayerData.m_RankCountryLastWeek == null)
            {
                yield return null;
            }
            if (GData.g_PlayerData.m_RankCountryLastWeek == null)
            {
                SetData(new M2C_RankCountry());
                GeneralWnd<LoadingWnd>.DestroyWnd();
                TipWnd.Create(TalvoviaTool.GetString(7), null);
                yield break;
            }
        }
        else if (page == Page.Player && this_week)
        {
            while (Time.realtimeSinceStartup - now < 10.0f && GData.g_PlayerData.m_RankPlayerThisWeek == null)
            {
                yield return null;
            }
            if (GData.g_PlayerData.m_RankPlayerThisWeek == null)
            {
                SetData(new M2C_RankPlayer());
                GeneralWnd<LoadingWnd>.DestroyWnd();
                TipWnd.Create(TalvoviaTool.GetString(7), null);
                yield break;
            }
        }
        else if (page == Page.Player && !this_week)
        {
            while (Time.realtimeSinceStartup - now < 10.0f && GData.g_PlayerData.m_RankPlayerLastWeek == null)
            {
                yield return null;
            }
            if (GData.g_PlayerData.m_RankPlayerLastWeek == null)
            {
                SetData(new M2C_RankPlayer());
                GeneralWnd<LoadingWnd>.DestroyWnd();
                TipWnd.Create(TalvoviaTool.GetString(7), null);
                yield break;
            }
        }
        else if (page == Page.Friend && this_week)
        {
            while (Time.realtimeSinceStartup - now < 10.0f && GData.g_PlayerData.m_RankFriendThisWeek == null)
            {
                yield return null;
            }
            if (GData.g_PlayerData.m_RankFriendThisWeek == null)
            {
                SetData(new M2C_RankFriend());
                GeneralWnd<LoadingWnd>.DestroyWnd();
                TipWnd.Create(TalvoviaTool.GetString(7), null);
                yield break;
            }
        }
        else if (page == Page.Friend && !this_week)
        {
            while (Time.realtimeSinceStartup - now < 10.0f && GData.g_PlayerData.m_RankFriendLastWeek == null)
            {
                yield return null;
            }
            if (GData.g_PlayerData.m_RankFriendLastWeek == null)
            {
                SetData(new M2C_RankFriend());
                GeneralWnd<LoadingWnd>.DestroyWnd();
                TipWnd.Create(TalvoviaTool.GetString(7), null);
                yield break;
            }
        }
    }
    /// <summary>
    /// Same cache check, request and 10-second poll as LoadOrRequestData, but for the single
    /// Irairabou list; the request carries only the account aid.
    /// </summary>
    protected IEnumerator LoadOrRequestIrairabou()
    {
        if (GData.g_PlayerData.m_RankIrairabou != null && GData.g_PlayerData.GetTime() < GData.g_PlayerData.m_RankIrairabou.expire)
        {
            SetData(GData.g_PlayerData.m_RankIrairabou);
            yield break;
        }

        float now = Time.realtimeSinceStartup;
        GData.g_PlayerData.m_RankIrairabou = null;
        C2M_RankIrairabou send = new C2M_RankIrairabou();
        send.aid = GData.g_PlayerData.GetAccountData.aid;
        NetworkResult result = NetworkTask.ConnMain.Send(send);

        if (GeneralWnd<LoadingWnd>.g_Self == null)
        {
            GeneralWnd<LoadingWnd>.g_Self = GeneralWnd<LoadingWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/LoadingWnd/LoadingWnd");
        }
        GeneralWnd<LoadingWnd>.g_Self.ObjShow(true);
        while (result.state == NetworkResult.State.WAIT)
        {
            yield return null;
        }
        if (result.state == NetworkResult.State.FAIL)
        {
            // The cache field was cleared before sending, so this shows an empty list unless the
            // field was filled during the wait.
            SetData(GData.g_PlayerData.m_RankIrairabou ?? new M2C_RankIrairabou());
            GeneralWnd<LoadingWnd>.DestroyWnd();
            TipWnd.Create(TalvoviaTool.GetString(7), null);
            yield break;
        }

        // If the field becomes non-null before the timeout, the coroutine ends without a tip.
        while (Time.realtimeSinceStartup - now < 10.0f && GData.g_PlayerData.m_RankIrairabou == null)
        {
            yield return null;
        }
        if (GData.g_PlayerData.m_RankIrairabou == null)
        {
            SetData(new M2C_RankIrairabou());
            GeneralWnd<LoadingWnd>.DestroyWnd();
            TipWnd.Create(TalvoviaTool.GetString(7), null);
            yield break;
        }
    }
    /// <summary>
    /// Same flow as LoadOrRequestIrairabou, using the CollectCoin cache field and request.
    /// </summary>
    protected IEnumerator LoadOrRequestCollectCoin()
    {
        if (GData.g_PlayerData.m_RankCollectCoin != null && GData.g_PlayerData.GetTime() < GData.g_PlayerData.m_RankCollectCoin.expire)
        {
            SetData(GData.g_PlayerData.m_RankCollectCoin);
            yield break;
        }

        float now = Time.realtimeSinceStartup;
        GData.g_PlayerData.m_RankCollectCoin = null;
        C2M_RankCollectCoin send = new C2M_RankCollectCoin();
        send.aid = GData.g_PlayerData.GetAccountData.aid;
        NetworkResult result = NetworkTask.ConnMain.Send(send);

        if (GeneralWnd<LoadingWnd>.g_Self == null)
        {
            GeneralWnd<LoadingWnd>.g_Self = GeneralWnd<LoadingWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/LoadingWnd/LoadingWnd");
        }
        GeneralWnd<LoadingWnd>.g_Self.ObjShow(true);
        while (result.state == NetworkResult.State.WAIT)
        {
            yield return null;
        }
        if (result.state == NetworkResult.State.FAIL)
        {
            SetData(GData.g_PlayerData.m_RankCollectCoin ?? new M2C_RankCollectCoin());
            GeneralWnd<LoadingWnd>.DestroyWnd();
            TipWnd.Create(TalvoviaTool.GetString(7), null);
            yield break;
        }

        while (Time.realtimeSinceStartup - now < 10.0f && GData.g_PlayerData.m_RankCollectCoin == null)
        {
            yield return null;
        }
        if (GData.g_PlayerData.m_RankCollectCoin == null)
        {
            SetData(new M2C_RankCollectCoin());
            GeneralWnd<LoadingWnd>.DestroyWnd();
            TipWnd.Create(TalvoviaTool.GetString(7), null);
            yield break;
        }
    }
    /// <summary>
    /// Same flow as LoadOrRequestIrairabou, using the TowerDefense cache field and request.
    /// </summary>
    protected IEnumerator LoadOrRequestTowerDefense()
    {
        if (GData.g_PlayerData.m_RankTowerDefense != null && GData.g_PlayerData.GetTime() < GData.g_PlayerData.m_RankTowerDefense.expire)
        {
            SetData(GData.g_PlayerData.m_RankTowerDefense);
            yield break;
        }

        float now = Time.realtimeSinceStartup;
        GData.g_PlayerData.m_RankTowerDefense = null;
        C2M_RankTowerDefense send = new C2M_RankTowerDefense();
        send.aid = GData.g_PlayerData.GetAccountData.aid;
        NetworkResult result = NetworkTask.ConnMain.Send(send);

        if (GeneralWnd<LoadingWnd>.g_Self == null)
        {
            GeneralWnd<LoadingWnd>.g_Self = GeneralWnd<LoadingWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/LoadingWnd/LoadingWnd");
        }
        GeneralWnd<LoadingWnd>.g_Self.ObjShow(true);
        while (result.state == NetworkResult.State.WAIT)
        {
            yield return null;
        }
        if (result.state == NetworkResult.State.FAIL)
        {
            SetData(GData.g_PlayerData.m_RankTowerDefense ?? new M2C_RankTowerDefense());
            GeneralWnd<LoadingWnd>.DestroyWnd();
            TipWnd.Create(TalvoviaTool.GetString(7), null);
            yield break;
        }

        while (Time.realtimeSinceStartup - now < 10.0f && GData.g_PlayerData.m_RankTowerDefense == null)
        {
            yield return null;
        }
        if (GData.g_PlayerData.m_RankTowerDefense == null)
        {
            SetData(new M2C_RankTowerDefense());
            GeneralWnd<LoadingWnd>.DestroyWnd();
            TipWnd.Create(TalvoviaTool.GetString(7), null);
            yield break;
        }
    }

    /// <summary>
    /// Shows the time left until the next Monday 00:00 of GetTime()'s calendar as days, hours,
    /// minutes and seconds.
    /// </summary>
    protected void SetDeadline()
    {
        var now = GData.g_PlayerData.GetTime();
        // DayOfWeek counts Sunday as 0, so the day offset is (7 - day) % 7 + 1. On a Wednesday
        // that gives 5 days and on a Sunday 1 day (both land on Monday); on a Monday it gives 7
        // days (the following Monday).
        var deadline = now.Date.AddDays((7 - (int)now.DayOfWeek) % 7 + 1);
        var diff = deadline - now;
        int second = (int)diff.TotalSeconds;
        // A negative difference is shown as all zeros.
        if (second < 0)
            second = 0;

        // Example: Wednesday 15:30:00 leaves 376200 seconds, shown as 4 days, 8 hours, 30 minutes
        // and 0 seconds.
        TalvoviaTool.GetString(m_Deadline, 127, second / (24 * 3600), (second % (24 * 3600)) / 3600,
            (second % 3600) / 60, second % 60);
    }
    /// <summary>
    /// Reapplies every localized label. It also resets the rank text to "--" and redraws the
    /// deadline, so a rank already on screen is replaced by the placeholder.
    /// </summary>
    public override void RefreshTextSelf()
    {
        base.RefreshTextSelf();

        TalvoviaTool.GetString(m_Title, 120);
        TalvoviaTool.GetString(m_FriendBtn.GetComponentInChildren<Text>(), 121);
        TalvoviaTool.GetString(m_PlayerBtn.GetComponentInChildren<Text>(), 122);
        TalvoviaTool.GetString(m_CountryBtn.GetComponentInChildren<Text>(), 123);
        TalvoviaTool.GetString(m_ActivityBtn.GetComponentInChildren<Text>(), 231);
        TalvoviaTool.GetString(m_ThisWeekBtn.GetComponentInChildren<Text>(), 125);
        TalvoviaTool.GetString(m_LastWeekBtn.GetComponentInChildren<Text>(), 126);
        TalvoviaTool.GetString(m_OtherActivityBtn.GetComponentInChildren<Text>(), 70);

        // First yields null when no stage has the current mode, as this check relies on; the
        // button label is then left unchanged.
        _STAGE_ stage = XmlData<uint, _STAGE_>.First((_STAGE_ data) => data.m_Mode == m_Mode);
        if (stage != null)
        {
            m_CurrentActivityBtn.GetComponentInChildren<Text>().text = stage.name[GameMainObj.GetLanguage];
        }
        // The Activity tab is visible only while at least one stage reports IsActivity.
        m_ActivityBtn.gameObject.SetActive(XmlData<uint, _STAGE_>.First((_STAGE_ data) => data.IsActivity()) != null);

        SetCurrentRank(0);
        SetDeadline();
    }
    /// <summary>
    /// Redraws the deadline every frame so the countdown keeps ticking.
    /// </summary>
    protected override void Update()
    {
        SetDeadline();
    }

    /// <summary>
    /// Gray materials were created at runtime with new Material, so Unity does not free them with
    /// the window; they are destroyed here.
    /// </summary>
    protected void OnDestroy()
    {
        foreach (var mat in m_GrayMats.Values)
        {
            Destroy(mat);
        }
    }

    /// <summary>
    /// Plays the cancel sound and closes this window.
    /// </summary>
    public void UI_Close()
    {
        GeneralWnd<AudioManager>.g_Self.PlaySound("ResDATA/SOUND/cancel");
        DestroyWnd();
    }
    /// <summary>
    /// Plays the cancel sound and opens the rules window on the main canvas.
    /// </summary>
    public void UI_Rule()
    {
        GeneralWnd<AudioManager>.g_Self.PlaySound("ResDATA/SOUND/cancel");
        GeneralWnd<RankRuleWnd>.Create(GameMainObj.GetCanvas.transform, "ResGUI/RankWnd/RankRuleWnd");
        GeneralWnd<RankRuleWnd>.g_Self.ObjShow(true);
    }
    /// <summary>
    /// Each tab button plays the OK sound and switches to its page, which reloads that page's list
    /// from the cache or the server.
    /// </summary>
    public void UI_FriendBtn()
    {
        GeneralWnd<AudioManager>.g_Self.PlaySound("ResDATA/SOUND/OK");
        ChangePage(Page.Friend);
    }
    public void UI_PlayerBtn()
    {
        GeneralWnd<AudioManager>.g_Self.PlaySound("ResDATA/SOUND/OK");
        ChangePage(Page.Player);
    }
    public void UI_CountryBtn()
    {
        GeneralWnd<AudioManager>.g_Self.PlaySound("ResDATA/SOUND/OK");
        ChangePage(Page.Country);
    }
    public void UI_ActivityBtn()
    {
        GeneralWnd<AudioManager>.g_Self.PlaySound("ResDATA/SOUND/OK");
        ChangePage(Page.Activity);
    }
    /// <summary>
    /// Plays the OK sound and reloads the current page's list for this week.
    /// </summary>
    public void UI_ThisWeekBtn()
    {
        GeneralWnd<AudioManager>.g_Self.PlaySound("ResDATA/SOUND/OK");
        ChangeWeek(true);
    }
    /// <summary>
    /// Plays the OK sound and reloads the current page's list for last week.
    /// </summary>
    public void UI_LastWeekBtn()
    {
        GeneralWnd<AudioManager>.g_Self.PlaySound("ResDATA/SOUND/OK");
        ChangeWeek(false);
    }
    /// <summary>
    /// Opens the activity chooser with the current mode; unlike the other buttons it plays no
    /// sound.
    /// </summary>
    public void UI_OtherActivityBtn()
    {
        GeneralWnd<ActivityDialog>.Create(GameMainObj.GetCanvas.transform, "ResGUI/RankWnd/ActivityDialog");
        GeneralWnd<ActivityDialog>.g_Self.SetData(m_Mode);
        GeneralWnd<ActivityDialog>.g_Self.ObjShow(true);
    }

    /// <summary>
    /// After the base setup, places the window at world z = -1000.
    /// </summary>
    protected override void IniTransform()
    {
        base.IniTransform();
        transform.position = new Vector3(0, 0, -1000);
    }
}
