// The scenes, built in code as Unity would load them: the main scene (UI, services, previews) and one level scene for all levels.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    static readonly Dictionary<string, Component> panels = new Dictionary<string, Component>(StringComparer.OrdinalIgnoreCase);
    static Transform templates;
    static readonly Vector3 menuCamera = new Vector3(0, 1.5f, -6), riderPosition = new Vector3(-2, 0, 0), liftPosition = new Vector3(2, 0, 0);

    static readonly Type[] panelTypes =
    {
        typeof(UIMenu), typeof(UIPackages), typeof(UILevels), typeof(UILevelScores), typeof(UIGame), typeof(UIPause),
        typeof(UIFail), typeof(UIFinish), typeof(UITeaser), typeof(UIInapp), typeof(UIFreeShop), typeof(UILinks),
        typeof(UICustomize), typeof(UIBikeCustomize), typeof(UIRate), typeof(UIFacebookConnection), typeof(UIScores),
        typeof(UIStatistics), typeof(UINotifications), typeof(UIDefaultControlChoice), typeof(UIPackageUnlock),
        typeof(UIOptions), typeof(UIQuestion), typeof(UIMessage),
    };
    // Panels shown in a level scene or as dialogs: no camera frame.
    static readonly Type[] unframed = { typeof(UIGame), typeof(UIPause), typeof(UIFail), typeof(UIFinish), typeof(UITeaser), typeof(UIQuestion), typeof(UIMessage) };
    static readonly string[] messages = { "Awake", "Start", "LateUpdate", "FixedUpdate", "Activate" };
    // Methods that the game calls itself (purchase states, list building, refreshes): no player taps them.
    static readonly string[] calledByGame =
    {
        "InAppComplete", "InAppInProgress", "DisableAll", "DefaultView", "CheckNotifications", "PrepareGrid",
        "ClearProgressLabelOnRequestError", "Initialize", "ItemChanged", "LoadPaints", "LoadNextPanel",
    };

    /// <summary>
    /// Registers the main scene and the scene of every level; mainExtra runs after the main scene is built.
    /// </summary>
    public static void Register(Action mainExtra = null)
    {
        // The address the game pings answers from this machine; the server stand-ins (stubs/Servers) go into WebHosts.Table here.
        WebHosts.PingTable["8.8.8.8"] = "127.0.0.1";
        var info = ProductInfo.Instance;
        Engine.RegisterScene(info.mainScene, () => { BuildMain(); if (mainExtra != null) mainExtra(); });
        foreach (var package in info.packages)
            foreach (var level in package.levels)
                Engine.RegisterScene(level.scene, BuildLevel);
    }

    // The builders run inside Engine.Build (Engine.LoadScene, Application.LoadLevelAsync), which wakes the objects after.
    public static void BuildMain()
    {
        if (!UI.instance) BuildUI();
        MakeCamera(menuCamera);
        var lift = Make("Lift", null, typeof(UICustomizeLift), typeof(Animation));
        lift.transform.position = liftPosition;
        var liftAnimation = lift.GetComponent<Animation>();
        liftAnimation.playAutomatically = false;
        liftAnimation.AddClip(new AnimationClip { name = "Take 001" }, "Take 001");
        Make("Bike", lift.transform, typeof(UIBike));
        var rider = Make("Rider", null, typeof(GSCharacter), typeof(UIRider));
        rider.transform.position = riderPosition;
        var character = rider.GetComponent<GSCharacter>();
        // The skeleton of the bikes' rider (Resources/Bikes), whose bone names the rider parts bind to.
        character.root = Make("Hips", rider.transform).transform;
        foreach (var bone in "Spine/Head Spine/LeftArm/LeftHand Spine/RightArm/RightHand LeftLeg/LeftFoot RightLeg/RightFoot".Split(' '))
        {
            var t = character.root;
            foreach (var name in bone.Split('/')) t = t.Find(name) ?? Make(name, t).transform;
        }
        character.config = GSApp.Character;
        rider.GetComponent<UIRider>().character = character;
        rider.GetComponent<UIRider>().bikeHolder = Make("bikeHolder", rider.transform).transform;
    }

    public static void BuildLevel()
    {
        if (!UI.instance) BuildUI();
        // The ride runs along +Z; the camera looks at it from +X, so it goes left to right on screen.
        MakeCamera(new Vector3(12, 2, 0)).transform.rotation = Quaternion.LookRotation(-Vector3.right);
        var ground = Make("Ground", null, typeof(BoxCollider));
        ground.layer = Const.Land;
        ground.isStatic = true;
        ground.transform.position = new Vector3(0, -0.5f, 140);
        ground.GetComponent<BoxCollider>().size = new Vector3(10, 1, 400);
        var start = Make("Start", null, typeof(GSRideController)).transform;
        start.position = new Vector3(0, 0.5f, 0);
        // Bikes face their local -X.
        start.rotation = Quaternion.Euler(0, 90, 0);
        var holder = Make("Templates", null);
        holder.SetActive(false);
        for (int i = 0; i < 2; i++)
        {
            var checkpoint = Trigger("Checkpoint" + (i + 1), 60 + 60 * i, typeof(BoxCollider), typeof(GSCheckpoint));
            checkpoint.GetComponent<BoxCollider>().size = new Vector3(10, 8, 1);
            checkpoint.GetComponent<GSCheckpoint>().red = Make("red", checkpoint.transform);
            checkpoint.GetComponent<GSCheckpoint>().green = Make("green", checkpoint.transform);
        }
        var effect = Make("StarEffect", holder.transform, typeof(ParticleEmitter), typeof(ParticleAnimator)).GetComponent<ParticleEmitter>();
        effect.emit = false;
        effect.GetComponent<ParticleAnimator>().autodestruct = true;
        for (int i = 0; i < 3; i++)
        {
            var star = Trigger("Star" + (i + 1), 30 + 60 * i, typeof(SphereCollider), typeof(GSBonus)).GetComponent<GSBonus>();
            star.Position = (GSBonusPositions)(1 << i);
            star.emitterSource = effect;
        }
        // A mine on the ground: a jump clears it.
        var mine = Trigger("Mine", 175, typeof(SphereCollider), typeof(GSMine));
        mine.transform.position = new Vector3(0, 0.3f, 175);
        mine.GetComponent<GSMine>().explosionSource = Make("Explosion", holder.transform).transform;
        var board = Make("AdBoard", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(GSAdSpace));
        board.transform.position = new Vector3(5, 3, 80);
        var finish = Trigger("Finish", 200, typeof(BoxCollider), typeof(GSFinishPoint));
        finish.GetComponent<BoxCollider>().size = new Vector3(10, 8, 1);
        finish.GetComponent<GSFinishPoint>().IconPivot = Make("IconPivot", finish.transform).transform;
    }

    /// <summary>
    /// The UI root: one child per panel, the services that live as long as the UI, item templates under an
    /// inactive holder, widgets for every field the scripts name, and a button for every panel method that a
    /// player taps.
    /// </summary>
    public static UI BuildUI()
    {
        var ui = Make("UI", null, typeof(UI)).GetComponent<UI>();
        ui.gameObject.layer = Const.Gui;
        var services = Make("Services", ui.transform, typeof(GSInitializer), typeof(AdMob), typeof(GSFacebook), typeof(GAController), typeof(GSInappAndroid), typeof(RevMobManager));
        var quality = Make("Quality", ui.transform, typeof(Quality)).GetComponent<Quality>();
        quality.BadAdditionQualitySettings = Tier(quality.transform, "Bad", 0, 100);
        quality.NormalAdditionQualitySettings = Tier(quality.transform, "Normal", 1, 200);
        quality.GoodAdditionQualitySettings = Tier(quality.transform, "Good", 2, 300);
        templates = Make("Templates", ui.transform).transform;
        templates.gameObject.SetActive(false);
        panels.Clear();
        var list = new List<UIPanel>();
        foreach (var type in panelTypes)
        {
            var go = Make(type.Name.Substring(2), ui.transform, typeof(UIPanel));
            if (Array.IndexOf(unframed, type) < 0) go.AddComponent<UIFrame>().duration = 0.3f;
            panels[go.name] = go.AddComponent(type);
            // The message overlays the current panel (UI.ShowMessagePanel), so it is not one of UI.panels.
            if (type != typeof(UIMessage)) list.Add(go.GetComponent<UIPanel>());
        }
        panels["Message"].gameObject.SetActive(false);
        ui.panels = list.ToArray();
        ui.initialPanel = ui.panels[0];
        panels["back"] = panels["prev"] = panels["nextPanel"] = panels["Menu"];
        Fill(ui);
        Fill(quality);
        foreach (var type in panelTypes)
        {
            var panel = panels[type.Name.Substring(2)];
            var customize = panel is UICustomize;
            if (customize || panel is UIBikeCustomize) panel.gameObject.AddComponent<UICameraRotator>().ReturnTime = 0.3f;
            foreach (var c in panel.GetComponents<MonoBehaviour>()) Fill(c);
            Buttons(panel);
            if (customize)
                foreach (GSRiderPart.Group group in Enum.GetValues(typeof(GSRiderPart.Group)))
                {
                    Fill(Make(group.ToString(), panel.transform, typeof(UIRiderPartGroup)).GetComponent<UIRiderPartGroup>()).group = group;
                    // A card for each part of the group, its item set as in the Inspector.
                    foreach (var part in GSRiderPart.LoadParts(group))
                        ((UIItemView)Widget(panel.transform, part.name, typeof(UIItemView), true)).item = part;
                }
        }
        var options = panels["Options"];
        foreach (UserPrefs.Options option in Enum.GetValues(typeof(UserPrefs.Options)))
        {
            var toggle = Make(option.ToString(), options.transform, typeof(UIButton), typeof(UIToggleButton)).GetComponent<UIToggleButton>();
            toggle.Option = option;
            toggle.Sprite = Make("Sprite", toggle.transform, typeof(UISlicedSprite)).GetComponent<UISlicedSprite>();
            toggle.SpriteNameTrue = "toggle_on";
            toggle.SpriteNameFalse = "toggle_off";
            Send(toggle.gameObject, toggle.gameObject, "OnToggleChange");
        }
        foreach (var b in new[] { "throttle", "brake", "jump", "tiltLeft", "tiltRight" })
            Find(ui.game.transform, b).gameObject.AddComponent<UIButtonTrigger>();
        foreach (var accelerometerOnly in new[] { false, true })
            Make("Tutorial", ui.game.transform, typeof(UITutorial)).GetComponent<UITutorial>().accelerometerOnly = accelerometerOnly;
        ui.game.progress.opponent.gameObject.AddComponent<UISprite>();
        PanelButton(ui.game, "PauseButton", ui.pause);
        PanelButton(ui.menu, "Options", options);
        Send(Make("Quality", options.transform, typeof(UIButton)), quality.gameObject, "ChangeQuality");
        PanelButton(ui.menu, "MoreGames", panels["Links"]);
        PanelButton(options, "Back", ui.menu);
        PanelButton(ui.packages, "Back", ui.menu);
        PanelButton(ui.levels, "Back", ui.packages);
        PanelButton(ui.notifications, "Back", ui.menu);
        PanelButton(panels["Links"], "Back", ui.menu);
        PanelButton(ui.scores.statistics, "Back", ui.scores);
        ui.scores.statistics.back = ui.scores.gameObject;
        ui.mainCameraPos.position = menuCamera;
        foreach (var frame in ui.GetComponentsInChildren<UIFrame>(true)) frame.cameraPos.position = menuCamera;
        ui.customize.GetComponent<UICameraRotator>().RotationPivot.position = riderPosition;
        ui.bikeCustomize.GetComponent<UICameraRotator>().RotationPivot.position = liftPosition;
        ui.customize.GetComponent<UIFrame>().cameraPos.position = riderPosition + new Vector3(0, 1.5f, -4);
        ui.bikeCustomize.GetComponent<UIFrame>().cameraPos.position = liftPosition + new Vector3(0, 1.5f, -4);
        // The shop templates show their lock only for a locked item (UpdateView).
        ui.customize.viewSource.Locked.gameObject.SetActive(false);
        ui.bikeCustomize.PaintViewSource.Locked.gameObject.SetActive(false);
        // The coins at the top of the panels that show the banner move out of its way.
        foreach (var coins in new[] { ui.menu.moneys, ui.customize.moneysLabel, ui.bikeCustomize.moneysLabel, ui.inapp.moneysLabel })
            coins.gameObject.AddComponent<UIAdsEvader>();
        ui.levelScores.meSource.functionName = "Skip";
        ui.levelScores.randomSource.functionName = "Random";
        ui.levelScores.inviteSource.functionName = ui.scores.inviteSource.functionName = "Invite";
        var freeShop = (UIFreeShop)panels["FreeShop"];
        Send(freeShop.facebookConnect, services, "Login");
        Send(freeShop.facebookInviteFriend, services, "Invite");
        Send(freeShop.facebookLike, services, "Like");
        Send(freeShop.facebookRate, ui.gameObject, "RateNow");
        Send(freeShop.subscribeYoutube, ui.gameObject, "SubscribeYoutube");
        Send(ui.menu.facebook.gameObject, services, "Login");
        Send(ui.menu.facebookLike.gameObject, services, "Like");
        Send(ui.menu.facebookInvite.gameObject, services, "Invite");
        Send(ui.unlockPanel.specialOfferButton.gameObject, ui.unlockPanel.gameObject, "ShowSpecialOffer");
        // The shops' buy buttons run Apply, which pays for what is not owned yet.
        Send(ui.customize.buy.gameObject, ui.customize.gameObject, "Apply");
        Send(ui.bikeCustomize.buy.gameObject, ui.bikeCustomize.gameObject, "Apply");
        return ui;
    }

    static AdditionQualitySettings Tier(Transform parent, string name, int index, int lod)
    {
        return new AdditionQualitySettings
        {
            QualitySettingIndex = index, ShaderLOD = lod,
            UIAtlasRef = Make(name + "UIAtlas", parent, typeof(UIAtlas)).GetComponent<UIAtlas>(),
            GameAtlasRef = Make(name + "GameAtlas", parent, typeof(UIAtlas)).GetComponent<UIAtlas>(),
            FontRef = Make(name + "Font", parent, typeof(UIFont)).GetComponent<UIFont>(),
        };
    }

    /// <summary>
    /// Gives every empty public or [SerializeField] field of c that holds a GameObject, Transform, widget or UI
    /// script an object: the panel of that type or name, a template (fields named *Source or item) or a child
    /// named after the field; arrays get three. Game objects that are not UI (bikes, items, controllers) stay empty.
    /// </summary>
    static T Fill<T>(T c) where T : Component
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) || f.DeclaringType.Namespace == "UnityEngine") continue;
            var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            bool ngui = type.Namespace == null && type.Assembly == typeof(UIWidget).Assembly;
            bool script = type.Namespace == null && type.Name.StartsWith("UI") && typeof(MonoBehaviour).IsAssignableFrom(type);
            if (!ngui && !script && type != typeof(GameObject) && type != typeof(Transform)) continue;
            var value = f.GetValue(c);
            if (f.FieldType.IsArray)
            {
                if (value != null && ((Array)value).Length > 0) continue;
                var array = Array.CreateInstance(type, 3);
                for (int i = 0; i < 3; i++) array.SetValue(Widget(c.transform, f.Name + i, type, false), i);
                f.SetValue(c, array);
            }
            else if (!(value as UnityEngine.Object))
            {
                Component panel = null;
                if (type == typeof(GameObject) || type == typeof(UIPanel)) panels.TryGetValue(f.Name, out panel);
                else foreach (var p in panels.Values) if (p.GetType() == type) panel = p;
                if (panel)
                    f.SetValue(c, type == typeof(GameObject) ? panel.gameObject : (object)panel.GetComponent(type));
                else
                    f.SetValue(c, Widget(f.Name.Contains("Source") || f.Name == "item" ? templates : c.transform, f.Name, type, true));
            }
        }
        return c;
    }

    static object Widget(Transform parent, string name, Type type, bool fill)
    {
        if (type == typeof(UIWidget)) type = typeof(UISprite);
        var go = Make(name, parent);
        if (type == typeof(GameObject)) return go;
        if (type == typeof(Transform)) return go.transform;
        var c = go.AddComponent(type);
        var texture = c as UITexture;
        if (texture) texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        if (fill && type.Assembly != typeof(UIWidget).Assembly)
        {
            Fill(c);
            Buttons(c);
        }
        return c;
    }

    /// <summary>
    /// A button for every parameterless PascalCase method a script declares, except engine messages (On*, Update*,
    /// Awake ...) and methods the game calls itself: the child of that name if there is one, else a new one, with a
    /// UIButtonMessage calling the method.
    /// </summary>
    static void Buttons(Component c)
    {
        foreach (var m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            var n = m.Name;
            if (m.ReturnType != typeof(void) || m.GetParameters().Length > 0 || m.IsSpecialName || !char.IsUpper(n[0]) || n.StartsWith("On") || n.StartsWith("Update")
                || Array.IndexOf(messages, n) >= 0 || Array.IndexOf(calledByGame, n) >= 0) continue;
            var child = Find(c.transform, m.Name);
            Send(child ? child.gameObject : Make(m.Name, c.transform, typeof(UIButton)), c.gameObject, m.Name);
        }
    }

    static void PanelButton(Component panel, string name, Component target)
    {
        Make(name, panel.transform, typeof(UIButton), typeof(UIPanelButton)).GetComponent<UIPanelButton>().target = target.GetComponent<UIPanel>();
    }

    static void Send(GameObject button, GameObject target, string functionName)
    {
        var message = button.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = functionName;
    }

    static Transform Find(Transform parent, string name)
    {
        foreach (Transform child in parent)
            if (string.Equals(child.name, name, StringComparison.OrdinalIgnoreCase)) return child;
        return null;
    }

    static Camera MakeCamera(Vector3 position)
    {
        var go = Make("Main Camera", null, typeof(Camera));
        go.tag = "MainCamera";
        go.transform.position = position;
        return go.GetComponent<Camera>();
    }

    static GameObject Trigger(string name, float z, Type collider, Type script)
    {
        var go = Make(name, null, collider, script);
        go.transform.position = new Vector3(0, 1.5f, z);
        go.GetComponent<Collider>().isTrigger = true;
        return go;
    }

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent) go.transform.parent = parent;
        foreach (var type in components) go.AddComponent(type);
        return go;
    }
}
