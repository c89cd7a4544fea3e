// The scenes and prefabs of the game, placed as the editor would: scripted objects, and the children that scripts count.
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Set on the first call so a repeat returns at once; Boot never clears the registered
    /// builders.
    /// </summary>
    static bool registered;

    public static void Register()
    {
        if (registered) return;
        registered = true;
        // Scene builders run again on every load of their scene; a prefab builder runs only on the
        // first request for its path, and that object is returned for the path until the next Boot
        // clears it.
        Host.RegisterScene("logo", BuildLogo);
        Host.RegisterScene("game", BuildGame);

        // Prefabs are built as assets outside any scene and are never active in the hierarchy, so
        // their scripts never wake; only copies run.
        Host.RegisterPrefab("Prefab/soldierInfoItem", () => With<Button>(Scripted<SoldierInfoItem>("soldierInfoItem")));
        Host.RegisterPrefab("Prefab/soldierItem", () => With<Button>(Scripted<SoldierItem>("soldierItem")));
        Host.RegisterPrefab("Prefab/hack", () =>
        {
            var hack = Img("hack", null);
            hack.color = new Color(1, 1, 1, 0);
            return hack.gameObject;
        });
        Host.RegisterPrefab("Prefab/buffBoss", () =>
        {
            var go = With<Image>(With<Button>(Scripted<BuffBoss>("buffBoss")));
            // The Text sits two levels down, at buffBoss/dialog/Text, under an Image named dialog.
            Node("Text", Img("dialog", go.transform).transform).AddComponent<Text>();
            return go;
        });
        Host.RegisterPrefab("Prefab/rewardMxbAnim", () =>
        {
            // Saved inactive: BuffBoss places it, then shows it, so its OnEnable sees the final place.
            var go = Scripted<RewardMxbAnim>("rewardMxbAnim");
            for (int i = 0; i < 3; i++)
                Img("icon_" + i, go.transform).sprite = Resources.Load("Texture/游戏币", typeof(Sprite)) as Sprite;
            go.SetActive(false);
            return go;
        });
        Host.RegisterPrefab("Prefab/ratePanel", () =>
        {
            var go = Scripted<RatePanel>("ratePanel");
            // At scale zero Host answers every tap on the panel or below it with "not shown" until
            // it is scaled up.
            go.transform.localScale = Vector3.zero;
            return go;
        });
        Host.RegisterPrefab("Prefab/transmigrationPanel", () => Scripted<Transmigration>("transmigrationPanel"));
        Host.RegisterPrefab("Prefab/outlineGrid", () => With<Image>(Scripted<OutlineGrid>("outlineGrid")));
        Host.RegisterPrefab("Prefab/shareLogo", () => Img("shareLogo", null).gameObject);
    }

    static void BuildLogo()
    {
        var canvas = Node("Canvas", null);
        var logo = canvas.AddComponent<LogoUI>();
        canvas.AddComponent<Canvas>();
        // Three rows of three pieces; each row gathers onto its first piece before the game opens.
        var pieces = new Image[9];
        for (int i = 0; i < 9; i++)
        {
            // Worked positions: logo_0 sits at (-150, 200), logo_4 at (0, 0) and logo_8 at (150,
            // -200).
            pieces[i] = Img("logo_" + i, canvas.transform, (i % 3 - 1) * 150, (1 - i / 3) * 200);
            pieces[i].color = new Color(1, 1, 1, 0);
        }
        // LogoUI must keep a private instance field named img_ShakeArr that takes an Image[], or
        // this line throws.
        typeof(LogoUI).GetField("img_ShakeArr", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(logo, pieces);
    }

    static void BuildGame()
    {
        var canvas = Node("Canvas", null);
        // After the build, scripts wake in the order they were added, so Manager gets Awake and
        // OnEnable before every other script in the scene.
        canvas.AddComponent<Manager>();
        canvas.AddComponent<Canvas>();
        var c = canvas.transform;

        With<Image>(With<Button>(Scripted<Boss>("bg", c)));

        var op = Node("operatePanel", c).transform;
        Node("content", Node("battleSoldier", op).transform);
        // Scripts on nodes built inactive stay asleep until the node and all its parents are
        // active.
        var soldierPanel = Scripted<SoldierPanel>("soldierPanel", op, false);
        Scripted<OpenSkillPanel>("openSkillPanel", soldierPanel.transform, false);
        Scripted<CrystalPanel>("crystalPanel", op, false);
        var giftPanel = Scripted<GiftPanel>("giftPanel", op, false);
        Scripted<GiftType>("atk", giftPanel.transform);
        Scripted<GiftType>("aspd", giftPanel.transform, false);
        Scripted<GiftType>("crystal", giftPanel.transform, false);
        Scripted<BuyPanel>("buyPanel", op, false);
        BuildGemPanel(op);
        var setPanel = Scripted<SetPanel>("setPanel", op, false);
        setPanel.AddComponent<Share>();
        Node("Image", setPanel.transform); // child 0: hidden for the share screenshot

        var topBar = Node("topBar", c).transform;
        Scripted<SwitchPanel>("switchPanel", topBar, false);

        var buff = Scripted<Buff>("buff", c);
        // The icons step down 130 apart at x -470: atk at y 520, aspd at 390, crystal at 260 and
        // resistance at 130.
        foreach (var (name, i) in new[] { ("atk", 0), ("aspd", 1), ("crystal", 2), ("resistance", 3) })
        {
            var icon = Img(name + "Image", buff.transform, -470, 520 - 130 * i, false);
            // Host.Press and Release reach this trigger, at a path such as
            // Canvas/buff/atkImage/buff_atk, only while its icon is active.
            Node("buff_" + name, icon.transform).AddComponent<EventTrigger>();
        }
        Node("dialog", buff.transform, false);
        var buffAnim = Scripted<BuffAnim>("buffAnim", c, false);
        foreach (var name in new[] { "atk", "aspd", "crystal", "resistance" }) Img(name, buffAnim.transform, 0, 0, false);
        var rain = Scripted<Rain>("rain", c, false);
        // The x position runs from -450 to 450 in steps of 100, and i % 3 staggers the heights at
        // 700, 760 and 820, so icon_3 is back at 700.
        for (int i = 0; i < 10; i++) Img("icon_" + i, rain.transform, -450 + 100 * i, 700 + 60 * (i % 3));

        Scripted<OutlinePanel>("outlinePanel", c, false);
        Scripted<OutlineListPanel>("outlineListPanel", c, false);
        Scripted<BossDeathReward>("bossDeathReward", c, false);
        Scripted<BossResistancePanel>("bossResistancePanel", c, false);
        var drawPanel = Scripted<DrawPanel>("drawPanel", c);
        Node("target", drawPanel.transform).AddComponent<LineRenderer>();

        var cam = Node("Main Camera", null);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        var sdk = Node("SDK", null);
        sdk.tag = "SDK";
        sdk.AddComponent<UM>().channel = Channel.TapTap;
    }

    static void BuildGemPanel(Transform op)
    {
        var gemPanel = Scripted<GemPanel>("gemPanel", op, false);
        var gr = Scripted<GameReward>("gameReward", gemPanel.transform, false).transform;

        With<Button>(Scripted<Slots>("slots", gr, false));

        // Turntable: rewardBg and pointerBtn, then every further child is a lamp.
        var turntable = Scripted<Turntable>("turntable", gr, false).transform;
        Img("rewardBg", turntable);
        Node("pointerBtn", turntable).AddComponent<Button>();
        for (int i = 0; i < 12; i++) Img("lamp_" + i, turntable);

        // Fruit machine: 20 slots round a 6 x 6 ring, then the lamps under light, then go.
        var fruit = Scripted<Fruit>("fruit", gr, false).transform;
        for (int i = 0; i < 20; i++)
        {
            // The ring is walked clockwise from the top-left: 0 to 5 along the top (y 0), 6 to 9
            // down the right (x 5), 10 to 15 back along the bottom (y 5) and 16 to 19 up the left
            // (x 0); reward_7 gets x 5, y 2 and is placed at (375, 75).
            int x = i < 6 ? i : i < 10 ? 5 : i < 16 ? 15 - i : 0;
            int y = i < 6 ? 0 : i < 10 ? i - 5 : i < 16 ? 5 : 20 - i;
            Img("reward_" + i, fruit, -375 + 150 * x, 375 - 150 * y);
        }
        var light = Node("light", fruit).transform;
        for (int i = 0; i < 12; i++) Img("lamp_" + i, light);
        Node("go", fruit).AddComponent<Button>();

        Node("closeBtn", gr).AddComponent<Button>();
        Node("rewardBg", gr, false);
    }

    /// <summary>
    /// SetParent keeps the world position, so a node under an offset parent gets the opposite
    /// offset: buff_atk under atkImage at (-470, 520) is anchored at (470, -520) and stays at the
    /// world origin.
    /// </summary>
    static GameObject Node(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// During a scene build, adding the script wakes nothing; the load wakes it afterwards if its
    /// node is active.
    /// </summary>
    static GameObject Scripted<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        var go = Node(name, parent, active);
        go.AddComponent<T>();
        return go;
    }

    static GameObject With<T>(GameObject go) where T : Component
    {
        go.AddComponent<T>();
        return go;
    }

    /// <summary>
    /// The position is set after parenting, so it is relative to the parent and replaces the offset
    /// SetParent gave the node.
    /// </summary>
    static Image Img(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        var image = Node(name, parent, active).AddComponent<Image>();
        image.rectTransform.anchoredPosition = new Vector2(x, y);
        return image;
    }
}
