/*
 * Builds each scene's hierarchy in code. Build picks a builder by scene name, and each builder
 * creates root GameObjects, attaches the game's scripts and fills their fields. Obj fetches a
 * child by path under a root and sets whether it starts shown, and Add attaches a component to the
 * root or to such a child. PrivateCanvas, TipCanvas, PHBCanvas and GuidItem are shared pieces
 * reused by several scenes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using YFAPI.ADV;

/// <summary>
/// The scene table: each scene's roots, their scripts and the inspector fields they read, set
/// before Awake. Placeholders (sprites, the launch logo) are blank. Objects the scripts look up by
/// path come into being on the way.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The names match GameType values, as Player.Launch passes them; any other name builds
    /// nothing.
    /// </summary>
    public static void Build(string scene)
    {
        switch (scene)
        {
            case "LoginScene":
                LoginScene();
                break;
            case "MainScene":
                MainScene();
                break;
            case "PointGame24_Local":
                LocalScene();
                break;
            case "PointGame24_OnLine":
                OnLineScene();
                break;
        }
    }

    static GameObject Obj(GameObject root, string path, bool active = true)
    {
        // Relies on transform.Find giving an object for the path. Every path is set active or
        // hidden here, so panels the scripts open later start hidden.
        GameObject go = root.transform.Find(path).gameObject;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject root, string path = null) where T : Component
    {
        // A null path puts the component on the root itself; otherwise it goes on the child, which
        // Obj also activates.
        return (path == null ? root : Obj(root, path)).AddComponent<T>();
    }

    static void LoginScene()
    {
        GameObject adv = new GameObject("YFAdvMgr");
        YFAdvMgr advMgr = adv.AddComponent<YFAdvMgr>();
        advMgr.AwakeLogo = Obj(adv, "AwakeLogo", false);
        // One rate per ad type, each with five items whose manufacturer values run 1 to 5 and
        // whose play counts are 1.
        foreach (AdvType type in Enum.GetValues(typeof(AdvType)))
        {
            AdvRate rate = new AdvRate { advType = type, advItems = new AdvItem[5] };
            for (int i = 0; i < 5; i++)
            {
                rate.advItems[i] = new AdvItem { advManufacturer = (AdvManufacturer)(i + 1), playCount = 1 };
            }
            advMgr.advRates.Add(rate);
        }

        // This one root carries three scripts: LoginCanvas, LoginPanel and RegisterPanel.
        GameObject login = new GameObject("LoginCanvas");
        LoginCanvas loginCanvas = login.AddComponent<LoginCanvas>();
        login.AddComponent<LoginPanel>();
        login.AddComponent<RegisterPanel>();
        loginCanvas.wxUninstall = Obj(login, "MainPanel/WXUninstall", false);
        // Only MainPanel starts shown. Its two sub-panels and the login and register panels stay
        // hidden until a script or button opens them.
        GameObject mainPanel = Obj(login, "MainPanel");
        GameObject loginPanel = Obj(login, "LoginPanel", false);
        Obj(login, "RegisterPanel", false);
        Obj(login, "MainPanel/LoginOutTime", false);
        Obj(login, "MainPanel/RegisterSuccess", false);
        // Inspector event of the account-login button: show the account panel.
        Add<Button>(login, "MainPanel/Btn_Account").onClick.AddListener(() =>
        {
            // Hides the main panel, then shows the account panel, so only one is visible after a
            // click.
            mainPanel.SetActive(false);
            loginPanel.SetActive(true);
        });

        // The login scene also gets the privacy canvas, which is built the same way in MainScene.
        PrivateCanvas();

        GameObject wait = new GameObject("WaitCanvas");
        wait.AddComponent<WaitPanel>();
        // The wait panel starts hidden.
        Obj(wait, "Panel", false);
    }

    static void PrivateCanvas()
    {
        GameObject root = new GameObject("PrivateCanvas");
        PrivatePanel panel = root.AddComponent<PrivatePanel>();
        // The panel and both pages start shown; each page gets a close button and a toggle, which
        // Add also activates.
        panel.panel = Obj(root, "Panel");
        panel.userObj = Obj(root, "Panel/User");
        panel.privateObj = Obj(root, "Panel/Private");
        panel.btn_User = Add<Button>(root, "Panel/User/Btn_Close");
        panel.btn_Private = Add<Button>(root, "Panel/Private/Btn_Close");
        panel.t_user = Add<Toggle>(root, "Panel/User/Toggle");
        panel.t_pribate = Add<Toggle>(root, "Panel/Private/Toggle");
    }

    static void MainScene()
    {
        GameObject canvas = new GameObject("Canvas");
        FirstCanvas first = canvas.AddComponent<FirstCanvas>();
        // The sprites are named so that Show prints "sprite=open" or "sprite=close".
        first.open = new Sprite { name = "open" };
        first.close = new Sprite { name = "close" };
        Obj(canvas, "MainPanel/Main", false);
        // Each of the two buttons is given the scene it leads to.
        GameItem local = Add<GameItem>(canvas, "MainPanel/Btn_Local");
        local.gameType = GameType.PointGame24_Local;
        GameItem online = Add<GameItem>(canvas, "MainPanel/Btn_OnLine");
        online.gameType = GameType.PointGame24_OnLine;

        // Both mode buttons go to a guide item flagged as the first.
        GuidItem(true, local.gameObject, online.gameObject);

        GameObject guid = new GameObject("NewPlayerGuid");
        NewPlayerGuid guide = guid.AddComponent<NewPlayerGuid>();
        // The 17 finger positions Pos1 to Pos17 sit at x = 0, 10, … 160, so each is distinct.
        guide.fPos = new Transform[17];
        for (int i = 0; i < 17; i++)
        {
            guide.fPos[i] = Obj(guid, "Pos" + (i + 1)).transform;
            guide.fPos[i].localPosition = new Vector3(i * 10, 0, 0);
        }
        guide.txt_guidTip = Add<Text>(guid, "MainPanel/Txt_GuidTip");
        guide.fImg = Add<Image>(guid, "MainPanel/Img_Finger");
        // The three SX objects start hidden.
        guide.sxObj = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            guide.sxObj[i] = Obj(guid, "MainPanel/SX" + (i + 1), false);
        }

        PrivateCanvas();
    }

    static void GuidItem(bool isFirst, params GameObject[] items)
    {
        // Each call creates a separate root named "GuidItem".
        NewPlayerGuidItem item = new GameObject("GuidItem").AddComponent<NewPlayerGuidItem>();
        item.isFirst = isFirst;
        item.guidItems = items;
    }

    static void LocalScene()
    {
        GameObject ui = new GameObject("UICanvas");
        PointGameUI pointGameUI = ui.AddComponent<PointGameUI>();
        // GateItem is attached to the prefab object that Engine.Prefab returns.
        pointGameUI.gateItemPrefab = Engine.Prefab("GateItem");
        pointGameUI.gateItemPrefab.AddComponent<GateItem>();

        GameObject game = new GameObject("GameCanvas");
        game.AddComponent<GameCanvas>();
        game.AddComponent<UIEffect>();
        // The game panel starts hidden, and so do its hint-add background and pass-all tip.
        Obj(game, "GamePanel", false);
        Obj(game, "GamePanel/OtherButton/Img_tipAddBg", false);
        Obj(game, "GamePanel/ResultEffect/PassAllGateTip", false);

        TipCanvas();
        PHBCanvas();

        // Four number buttons followed by the four operator buttons.
        string[] buttons = { "btn_Number1", "btn_Number2", "btn_Number3", "btn_Number4", "btn_SymbolAdd", "btn_SymbolRed", "btn_SymbolMul", "btn_SymbolDiv" };
        // Fourteen guide targets: the chapter button at 0, the eight game buttons at 1 to 8, four
        // other buttons at 9 to 12 and the return button at 13.
        GameObject[] items = new GameObject[14];
        items[0] = Obj(ui, "MainPanel/ZhangJieList/Btn_ZJ1");
        for (int i = 0; i < buttons.Length; i++)
        {
            // The offset of 1 keeps slot 0 for the chapter button.
            items[i + 1] = Obj(game, "GamePanel/MainGameButton/" + buttons[i]);
        }
        items[9] = Obj(game, "GamePanel/OtherButton/btn_BackClick");
        items[10] = Obj(game, "GamePanel/OtherButton/Btn_ResetGame");
        items[11] = Obj(game, "GamePanel/OtherButton/Btn_GetTip");
        items[12] = Obj(game, "GamePanel/OtherButton/Btn_GoToMenu");
        items[13] = Obj(ui, "MainPanel/Btn_ReturnMain");
        GuidItem(true, items);
    }

    static void TipCanvas()
    {
        GameObject tip = new GameObject("TipCanvas");
        // The same tip canvas is built in both the local and the online scene.
        tip.AddComponent<OnLineTipCanvas>();
        Obj(tip, "TipPanel", false);
    }

    static void PHBCanvas()
    {
        GameObject phb = new GameObject("PHBCanvas");
        PHBCanvas canvas = phb.AddComponent<PHBCanvas>();
        // As in LocalScene, the item script is attached directly to the prefab object.
        canvas.pbhItemPrefab = Engine.Prefab("PHBItem");
        canvas.pbhItemPrefab.AddComponent<PHBItem>();
        Obj(phb, "MainPanel", false);
    }

    static void OnLineScene()
    {
        // The online data manager has its own root, made before any UI canvas.
        new GameObject("OnLineDataMgr").AddComponent<OnLineDataMgr>();

        GameObject ui = new GameObject("UICanvas");
        ui.AddComponent<OnLineUICanvas>();

        GameObject match = new GameObject("MatchCanvas");
        match.AddComponent<GameStartTipPanel>();
        Obj(match, "GameStartTipPanel", false);

        GameObject game = new GameObject("GameCanvas");
        game.AddComponent<OnLineGameFight>();
        game.AddComponent<OnLineEffect>();
        game.AddComponent<GameResPanel>();
        Obj(game, "GamePanel", false);
        Obj(game, "GameResPanel", false);
        // Both players' end flags are placed at local x 500.
        Obj(game, "GamePanel/ProgressPanel/SelfProgress/Img_Flag_End").transform.localPosition = new Vector3(500, 0, 0);
        Obj(game, "GamePanel/ProgressPanel/EnemyProgress/Img_Flag_End").transform.localPosition = new Vector3(500, 0, 0);

        GameObject ready = new GameObject("ReadyCanvas");
        ReadyPanel readyPanel = ready.AddComponent<ReadyPanel>();
        // Four sprites named "0" to "3".
        readyPanel.numberSprites = new Sprite[4];
        for (int i = 0; i < 4; i++)
        {
            readyPanel.numberSprites[i] = new Sprite { name = i.ToString() };
        }
        Obj(ready, "ReadyPanel", false);

        PHBCanvas();
        TipCanvas();
        // The online guide targets only the first difficulty button and is not flagged as the
        // first.
        GuidItem(false, Obj(ui, "MainPanel/ZhangJieList/Btn_Difficulty0"));
    }
}
