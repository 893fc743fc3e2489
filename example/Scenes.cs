// The game's three scenes, built in code as Unity's scene files would hold them: every object and
// reference that the scripts use, with blank placeholder art. A reference that a scene sets by hand
// is set here; every other one gets a new child object named after its field, or the scene's
// object of that game class where one exists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>
    /// Each name becomes an AudioClip of one sample, one channel at 44100 Hz, created before
    /// SoundManager is filled, so Fill sees the list already set and leaves it.
    /// </summary>
    public static readonly string[] Clips = "BGM_gameover SFX_JustGuard_arm SFX_MoonWave SFX_PlayerHit SFX_groundshake SFX_bt_ok SFX_bt_cancel SFX_game_start SFX_sell SFX_quest_paper SFX_holy".Split(' ');
    public static readonly string[] Popups = "Review_0 CanSkip_0 Buff_0 Error_0 AngelShop_0 AngelQuit_0".Split(' ');

    // Objects that the scene holds hidden until a script shows them.
    static readonly string[] Hidden = ("_upgradeController _upgrade _achievement _resultMgr _pauseMgr _gaugeWarning _skipEffectBG _attackBtnCircle " +
        "_attackBtnCircleTutorial _skipController _tutorialBG _tutorialArrow _tutorialShieldTiming _tutorialShiledTimingJust _showNotiWeapon " +
        "_showNotiOnWeapon _showNotiStats _showNotiOnStats _showNotiAchieve _bulletEffectCount _skipAttackObj _skipAttackObjSmall _showBuyInfo " +
        "_stats _gunShop _bestMarkImg _bestMarkAnim _miniRoad _attackEffectObj _guardEffectObj _barrierObj _dust1Obj _dust2Obj _dust3Obj " +
        "_counterSuccessCount _gaugeFills").Split(' ');

    // How many objects an array or list holds, where not three.
    static readonly Dictionary<string, int> Counts = new Dictionary<string, int> {
        { "_bulletCount", 5 }, { "_bulletEffectCount", 5 }, { "_gauges", 5 }, { "_gaugeFills", 5 }, { "_tutorialArrow", 8 },
        { "_tutorialText", 4 }, { "_displayStageImgs", 5 }, { "_gunPassive", 4 }, { "_weaponList", 4 }, { "_skillOn", 4 } };

    /// <summary>
    /// Level 0 is the splash, 1 the title, and any other number, negatives included, builds the
    /// game scene.
    /// </summary>
    public static void Build(int level)
    {
        if (level == 0)
            Splash();
        else if (level == 1)
            Title();
        else
            Game();
    }

    /// <summary>
    /// Order matters here and in the other scenes: Fill finds only objects that already exist, so a
    /// field whose class is built later gets a new child instead of the later object.
    /// </summary>
    public static void Splash()
    {
        SplashManager splash = Fill(New<SplashManager>("Splash"));
        // The black cover starts fully transparent.
        splash._bgblack.color = new Color(0, 0, 0, 0);

        DataManager data = New<DataManager>("DataManager");
        // DataManager is never filled, so its only scene reference is set by hand as a child of
        // the splash.
        data.ShowProgress = New<Text>("ShowProgress", splash.transform);

        SoundManager sound = New<SoundManager>("SoundManager");
        sound._clips = Clips.Select(c => AudioClip.Create(c, 1, 1, 44100, false)).ToList();
        Fill(sound);

        PopupManager popup = New<PopupManager>("PopupManager");
        // The popups are created first and hidden next, so none starts open.
        popup._popups = Popups.Select(p => New<RectTransform>(p, popup.transform).gameObject).ToList();
        popup._popups.ForEach(p => p.SetActive(false));
        popup._exitAngelShopPopUp = popup._popups.Find(p => p.name == "AngelQuit_0");
        popup._tostText = New<Text>("Toast", popup.transform);
        popup._tostPopUp = popup._tostText.gameObject;
        // The toast stays hidden until ActiveTostPopUp shows it.
        popup._tostPopUp.SetActive(false);

        PassiveManager passive = New<PassiveManager>("PassiveManager");
        UpgradeItemSprite sprites = New<UpgradeItemSprite>("UpgradeItemSprite", passive.transform);
        // The four gun icons are set before Fill, which then leaves the array as it is;
        // Fill(passive) afterwards finds _sprite already set.
        sprites._gunIcons = Enumerable.Range(0, 4).Select(i => Blank("gun_" + i)).ToArray();
        passive._sprite = Fill(sprites);
        Fill(passive);

        AdColonyManager ads = New<AdColonyManager>("AdColonyManager");
        ads._appVersion = "1.0";
        ads._appId_AOS = "app_local";
        // There is only one zone, so AdSwitcherManager.Show with index -1 or 0 picks it.
        ads._zoneIds = new[] { new AdColonyManager.ZoneId { zoneName = "video", zoneId_iOS = "zone_video_ios", zoneId_AOS = "zone_video_aos" } };
    }

    public static void Title()
    {
        TitleManager title = New<TitleManager>("TitleManager");
        // The credit is filled while active and only then hidden; TitleManager itself is never
        // filled.
        CreditManager credit = Fill(New<CreditManager>("Credit"));
        credit.gameObject.SetActive(false);
        title._credit = credit.gameObject;
        // Built last, so any field it has of type TitleManager or CreditManager is found rather
        // than made.
        Fill(New<TitleAnimationEndEvent>("TitleAnimation"));
    }

    public static void Game()
    {
        Camera camera = New<Camera>("Main Camera");
        // The camera sits at z -10, in front of objects at z 0.
        camera.orthographicSize = 3.6f;
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.gameObject.AddComponent<CameraShake>().camTransform = camera.transform;

        UIManager ui = New<UIManager>("UIManager");
        ui._textBoxMgr = New<TextBoxManager>("TextBox", ui.transform);
        ui._textBoxMgr._textBox = ui._textBoxMgr.gameObject;
        // TextBox is built and filled before Fill(ui), so ui._textBoxMgr is already set and kept.
        Fill(ui._textBoxMgr).gameObject.SetActive(false);
        Fill(ui);
        foreach (GameObject button in new[] { ui._tutorialSheildBtn, ui._tutorialAttackBtn, ui._tutorialSkillBtn, ui._tutorialSkillBulletBtn })
            button.AddComponent<Canvas>().sortingLayerName = "UI";
        ui._tutorialAttackBtn.AddComponent<Button>();
        // _displayDmg is not in Counts, so it holds three labels, each given a DamageText child
        // with an Animator.
        foreach (GameObject label in ui._displayDmgMgr._displayDmg)
            New<Text>("DamageText", label.transform).gameObject.AddComponent<Animator>();
        foreach (GameObject label in ui._displayDmgMgr._displayMiss.Concat(ui._displayDmgMgr._displayBlock))
            label.AddComponent<Animator>();
        foreach (WeaponItem item in ui._upgrade._weaponList)
            item._priceText.transform.SetParent(item._unlockInfo.transform);
        // _statsList holds three entries by default, numbered 0, 1, 2 to match DataManager's stat
        // order.
        for (int i = 0; i < ui._upgrade._statsList.Count; i++)
            ui._upgrade._statsList[i]._stat = i;
        ui._dsEffect._image.color = new Color(1, 0, 0, 0);
        ui._skipEffectBG.color = ui._displayStageNameBG.color = ui._displayStageNameImg.color = new Color(1, 1, 1, 0);

        Fill(New<BackgroundChanger>("Background"));
        // GameManager is filled after UIManager exists, so _uiManager is found, not made;
        // _bossHead starts as a new child at the origin and is moved here.
        Fill(New<GameManager>("GameManager"))._bossHead.localPosition = new Vector3(2f, 1.5f, 0);
        Fill(New<CounterSkillManager>("CounterSkill"));
        Fill(New<CounterSuccessManager>("CounterSuccess"));
    }

    /// <summary>
    /// Returns a component of T the object already has, such as its Transform, else adds one; a
    /// null parent leaves the object at the root.
    /// </summary>
    static T New<T>(string name, Transform parent = null) where T : Component
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent);
        return obj.GetComponent<T>() ?? obj.AddComponent<T>();
    }

    static Sprite Blank(string name)
    {
        // A 4 by 4 texture, with the sprite covering all of it and its pivot at the centre.
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    // Sets every reference field still empty.
    static T Fill<T>(T owner) where T : Component
    {
        // Only public instance fields are set; properties and private fields are left alone.
        foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            object value = field.GetValue(owner);
            bool hidden = Hidden.Contains(field.Name);
            if (typeof(Object).IsAssignableFrom(type))
            {
                // Comparing as Object uses Unity's equality, so a destroyed object also counts as
                // empty.
                if (value as Object == null)
                    field.SetValue(owner, Find(type) ?? Make(type, field.Name, owner.transform, hidden));
                continue;
            }
            // Arrays give their element type, generic types their first type argument; a
            // List<GameObject> gives GameObject.
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : null;
            if (value != null || element == null || !typeof(Object).IsAssignableFrom(element))
                continue;
            // For example, _gauges gets 5 items named _gauges0 to _gauges4; a name not listed gets
            // 3.
            int count = Counts.TryGetValue(field.Name, out int n) ? n : 3;
            IList items = type.IsArray ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < count; i++)
            {
                // Items of a collection are always made new, never found, even for game classes.
                Object item = Make(element, field.Name + i, owner.transform, hidden);
                if (type.IsArray)
                    items[i] = item;
                else
                    items.Add(item);
            }
            field.SetValue(owner, items);
        }
        return owner;
    }

    // The scene's object of a game class, where it has one.
    static Object Find(Type type)
    {
        // Only the game's own classes are searched, inactive objects included; engine types such
        // as Image give null, so Make creates them.
        return type.Assembly == typeof(UIManager).Assembly ? Object.FindObjectOfType(type, true) : null;
    }

    static Object Make(Type type, string name, Transform parent, bool hidden)
    {
        // Sprites and materials are assets, not scene objects, so they get no GameObject.
        if (type == typeof(Sprite))
            return Blank(name);
        if (type == typeof(Material))
            return new Material { name = name };
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent);
        // A name listed in Hidden makes the new object inactive.
        obj.SetActive(!hidden);
        if (type == typeof(GameObject))
            return obj;
        if (typeof(Transform).IsAssignableFrom(type))
            return obj.transform;
        Component component = obj.AddComponent(type);
        // A new MonoBehaviour is filled in turn, so its own references are built as well.
        return component is MonoBehaviour ? Fill(component) : component;
    }
}
