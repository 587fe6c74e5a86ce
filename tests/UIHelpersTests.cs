/*
 * Loads the main scene or builds small objects, then drives input and time to check the UI
 * helpers. Checks cover camera moves and rotation, click, touch and key routing to links, viewport
 * fitting, and a one-time hint pulse. Each test feeds simulated mouse, touch or key input and
 * advances frames or seconds before asserting.
 */
using UnityEngine;
using Xunit;

public class UIHelpersTests : GameTest
{
    [Fact]
    public void PanelButtonsMoveTheCameraAndRotatorsSpinAndReturnIt()
    {
        Scenes.Register();
        Engine.LoadScene(ProductInfo.Instance.mainScene);
        Frames(2);
        var ui = UI.instance;
        var cam = Camera.main.transform;
        var start = cam.position;
        ui.ShowPanel(ui.menu);
        ui.menu.transform.Find("Options").SendMessage("OnClick");
        // Unity's bool conversion checks that an options component now exists; indexing throws if
        // none was found.
        Assert.True(ui.GetComponentsInChildren<UIOptions>()[0]);

        ui.ShowPanel(ui.bikeCustomize);
        var target = ui.bikeCustomize.GetComponent<UIFrame>().cameraPos.position;
        Seconds(0.35f);
        Assert.Equal(target, cam.position);
        // While the customize panel is up, the camera hangs under a pivot placed at the rotator's
        // pivot.
        var pivot = cam.parent;
        Assert.Equal(ui.bikeCustomize.GetComponent<UICameraRotator>().RotationPivot.position, pivot.position);
        Input.touches = new[] { new Touch { deltaPosition = new Vector2(5, 0) } };
        Frames(10);
        Input.touches = new Touch[0];
        Frames(10);
        // Ten frames of drag and ten more without touch leave the pivot turned between 60 and 100
        // degrees.
        Assert.InRange(pivot.eulerAngles.y, 60, 100);

        ui.ShowPanel(ui.menu);
        Seconds(0.15f);
        // Shortly after leaving, the pivot still exists but is turning back.
        Assert.True(pivot && pivot.eulerAngles.y < 60);
        Seconds(0.5f);
        // Unity's null check on a destroyed object is false, so this confirms the pivot was
        // removed after the camera returned.
        Assert.False(pivot);
        Assert.Null(cam.parent);
        Assert.Equal(start, cam.position);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ClicksKeysAndTouchesReachTheirTargets()
    {
        GameObject link = null;
        Engine.Build(() =>
        {
            var trigger = new GameObject("Hotspot", typeof(BoxCollider)).AddComponent<UIRemoteTrigger>();
            trigger.cam = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
            trigger.cam.transform.position = new Vector3(0, 0, -10);
            trigger.target = link = new GameObject("Link", typeof(UIUrl), typeof(UIShortcut), typeof(UIInfo));
            link.GetComponent<UIUrl>().url = "http://link";
            trigger.fireMethod = "OnClick";
        });
        // At x = 10 the ray misses the box at the origin, so only the centre click opens the link.
        foreach (var x in new[] { 10, Screen.width / 2 })
        {
            Input.mousePosition = new Vector3(x, Screen.height / 2, 0);
            Input.SetMouseButton(0, true);
            Frames(1);
            Input.SetMouseButton(0, false);
            Frames(2);
        }
        Assert.Single(Application.OpenedUrls);
        foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Ended })
        {
            Input.touches = new[] { new Touch { position = Input.mousePosition, phase = phase } };
            Frames(1);
        }
        Input.touches = new Touch[0];
        Input.SetKey(KeyCode.Escape, true);
        Frames(3);
        link.SendMessage("Support");
        // The touch sequence and the Escape key each open the link once more, and Support opens
        // the product's support address.
        Assert.Equal(new[] { "http://link", "http://link", "http://link", ProductInfo.Instance.supportUrl }, Application.OpenedUrls);
    }

    [Fact]
    public void ViewportFollowsItsCornersOnTheSourceCamera()
    {
        new GameObject("Main", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>().orthographic = true;
        var viewport = new GameObject("Viewport").AddComponent<UIViewport>();
        viewport.topLeft = new GameObject("TL").transform;
        viewport.bottomRight = new GameObject("BR").transform;
        viewport.topLeft.position = new Vector3(-6.4f, 1, 5);
        viewport.bottomRight.position = new Vector3(-3.2f, -3, 5);
        viewport.fullSize = 2;
        Frames(1);
        var cam = viewport.GetComponent<Camera>();
        // The orthographic size 0.8 equals fullSize 2 times the rect height 0.4.
        Assert.Equal(new[] { 0.1f, 0.2f, 0.2f, 0.4f, 0.8f }, new[] { cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height, cam.orthographicSize }, (a, b) => Mathf.Abs(a - b) < 1e-4f);
    }

    [Fact]
    public void HintPulsesItsGlowOnceUnlessAlreadySeen()
    {
        UIThreeSec hint = null;
        Engine.Build(() =>
        {
            hint = new GameObject("Hint").AddComponent<UIThreeSec>();
            hint.glow = new GameObject("Glow").AddComponent<UISprite>();
            hint.glow.alpha = 0.5f;
        });
        var glow = hint.glow;
        Seconds(1.24f);
        // Within about 1.24 s the glow rises from 0.5 toward 0.75 while the hint scales up toward
        // 1.5.
        Assert.InRange(glow.alpha, 0.7f, 0.75f);
        Assert.InRange(hint.transform.localScale.x, 1.4f, 1.5f);

        hint.gameObject.SetActive(false);
        // Disabling restores the starting alpha and scale at once.
        Assert.True(glow.alpha == 0.5f && hint.transform.localScale == Vector3.one);
        hint.gameObject.SetActive(true);
        Seconds(1.5f);
        Assert.Equal(0.5f, glow.alpha);
        // After re-enabling there is no second pulse, and no extra rotation component is added.
        Assert.Single(glow.GetComponents<Rotation>());
    }
}
