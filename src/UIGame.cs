/*
 * Drives the in-ride HUD. It acts as the ride controller's input source by reporting the pressed
 * state of five on-screen button triggers, and keeps the timer, coin and progress widgets current
 * through polling coroutines. When the matching Messenger event arrives, it switches to the fail,
 * finish or teaser panel. Activate must run before the IGSInput methods are called, because it
 * fills the trigger fields they read. Event callbacks do not open panels directly; they store a
 * closure in updateHandler, which the next Update runs once and clears.
 */
using UnityEngine;

public class UIGame : MonoBehaviour, IGSInput
{
    public UIButton jump;
    public UIButton tiltLeft;
    public UIButton tiltRight;
    public UIButton throttle;
    public UIButton brake;
    public UIButton rec;
    public GameObject recInProgress;

    public UILabel time;
    public UILabel coinLabel;

    public Transform LeftButtons;
    public Transform RightButtons;

    public UIProgress progress;
    private GSRideController controller;
    public UIFail fail;
    public UIFinish finish;
    public UITeaser teaser;

    public UIPause PausePanel;
    public Transform JumpPosAccel;
    public Transform JumpPosButtons;

    public Transform[] scaleable;

    /// <summary>
    /// Each IGSInput query reads the pressed flag of a trigger cached in Activate; until Activate
    /// runs these trigger fields are null.
    /// </summary>
    bool IGSInput.IsThrottlePressed() { return throttleTrigger.pressed; }

    bool IGSInput.IsBrakePressed() { return brakeTrigger.pressed; }

    bool IGSInput.IsJumpPressed() { return jumpTrigger.pressed; }

    bool IGSInput.IsTiltLeftPressed() { return tiltLeftTrigger.pressed; }

    bool IGSInput.IsTiltRightPressed() { return tiltRightTrigger.pressed; }

    protected void Activate()
    {
        AdMob.HideBanner();
        // The large-button option scales both button groups to 1.25; otherwise they are set back
        // to unit scale, so turning the option off also takes effect.
        LeftButtons.localScale = RightButtons.localScale = UserPrefs.Get(UserPrefs.Options.LargeButton) ? Vector3.one * 1.25f : Vector3.one;

        controller = GSRideController.instance;
        // Registering this HUD as the controller's input is what makes the controller call the
        // IGSInput methods above.
        controller.input = this;
        coinLabel.text = controller.Coins.ToString();

        // Pressed flags are cleared so that a press left over from the last time the HUD was shown
        // does not carry into the new ride.
        throttleTrigger = throttle.GetComponent<UIButtonTrigger>();
        throttleTrigger.pressed = false;
        brakeTrigger = brake.GetComponent<UIButtonTrigger>();
        brakeTrigger.pressed = false;
        tiltRightTrigger = tiltRight.GetComponent<UIButtonTrigger>();
        tiltRightTrigger.pressed = false;
        tiltLeftTrigger = tiltLeft.GetComponent<UIButtonTrigger>();
        tiltLeftTrigger.pressed = false;
        jumpTrigger = jump.GetComponent<UIButtonTrigger>();
        jumpTrigger.pressed = false;

        // With accelerometer steering the tilt buttons are hidden and jump moves to the
        // accelerometer slot; otherwise the tilt buttons are shown again and jump uses the
        // button-layout slot.
        if (UserPrefs.Get(UserPrefs.Options.Accelerometer))
        {
            tiltLeftTrigger.gameObject.SetActive(false);
            tiltRightTrigger.gameObject.SetActive(false);
            jump.transform.localPosition = JumpPosAccel.localPosition;
        }
        else
        {
            tiltLeftTrigger.gameObject.SetActive(true);
            tiltRightTrigger.gameObject.SetActive(true);
            jump.transform.localPosition = JumpPosButtons.localPosition;
        }
        // Screen width in inches is pixels divided by dpi. Above 7, for example 1536 px at 200 dpi
        // gives 7.68, every scaleable transform shrinks to 0.8. A dpi of 0 makes the float
        // division infinite, which also takes this branch.
        if ((float) Screen.width/(float) Screen.dpi > 7f)
        {
            foreach (Transform t in scaleable)
            {
                t.localScale = Vector3.one*0.8f;
            }
        }
        // The progress bar is built from the checkpoint positions before the polling coroutines
        // start feeding it values.
        progress.Initialize(controller.GetCheckpointPositions());
        StartCoroutine(updateText());
        StartCoroutine(updateProgress());
    }

    void OnEnable()
    {
        // Listeners are added here and removed in OnDisable, so events only reach this HUD while
        // it is enabled.
        Messenger<Transform>.AddListener("Fail", controllerFailed);
        Messenger<GSRideController>.AddListener("ControllerFinished", controllerFinished);
    }

    private void OnDisable()
    {
        Messenger<Transform>.RemoveListener("Fail", controllerFailed);
        Messenger<GSRideController>.RemoveListener("ControllerFinished", controllerFinished);
        // This also ends the text, progress and coin-animation coroutines; only the first two are
        // restarted, by the next Activate.
        StopAllCoroutines();
    }

    #region Controller

    private UIButtonTrigger throttleTrigger;
    private UIButtonTrigger brakeTrigger;
    private UIButtonTrigger tiltRightTrigger;
    private UIButtonTrigger tiltLeftTrigger;
    private UIButtonTrigger jumpTrigger;

    #endregion

    private System.Action updateHandler;
    /// <summary>
    /// Runs a panel switch queued by an event callback inside the update loop, at most once per
    /// frame. A second event in the same frame overwrites the first closure before it runs.
    /// </summary>
    private void Update()
    {
        if (updateHandler != null)
        {
            updateHandler();
            updateHandler = null;
        }
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            // Pausing the app opens the pause panel; resuming does nothing here.
            UI.instance.ShowPanel(PausePanel);
        }
    }
    Vector3 plusCoinOrg;
    /// <summary>
    /// Animates the coin label over one second. Overlapping calls run separate coroutines that all
    /// write the same label.
    /// </summary>
    public void ChangeCoinsLabel(int from, int to)
    {
        StartCoroutine(C_AnimateCoinsValue(from, to));
    }

    System.Collections.IEnumerator updateText()
    {
        // The loop ends once the label or the controller is destroyed, since destroyed Unity
        // objects compare false.
        while (time && controller)
        {
            // Ride time is shown with two decimals and refreshed every 0.2 seconds.
            time.text = string.Format("{0:0.00}", controller.distanceTime);
            yield return new WaitForSeconds(0.2f);
        }
    }

    System.Collections.IEnumerator updateProgress()
    {
        while (controller)
        {
            // Both the rider's distance progress and the shadow progress are pushed to the bar
            // every 0.1 seconds.
            progress.UpdateProgress(controller.distanceProgress, controller.shadowProgress);
            yield return new WaitForSeconds(0.1f);
        }
    }
    System.Collections.IEnumerator C_AnimateCoinsValue(int from, int to)
    {
        float time = 0;
        float duration = 1;
        while (time < duration)
        {
            // The label shows the floor of the linear blend; for example, going from 0 to 50, it
            // shows 25 at 0.5 s. The last frame can stop short of the target, so the exact value
            // is written after the loop.
            coinLabel.text = Mathf.FloorToInt(Mathf.Lerp(from, to, time/duration)).ToString();
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime;
        }
        coinLabel.text = to.ToString();
    }

    private void controllerFailed(Transform target)
    {
        // A fail reported after the ride is finished is ignored.
        if (!GSRideController.instance.IsFinished)
        {
            updateHandler = () =>
            {
                fail.target = target;
                UI.instance.ShowPanel(fail);
            };
        }

    }

    private void controllerFinished(GSRideController controller)
    {
        // If a teaser is due and assigned, it is shown with lifetime 10 and the finish panel as
        // its next panel; otherwise the finish panel opens directly.
        updateHandler = () =>
        {
            finish.controller = controller;
            if (GSApp.ShouldShowTeaser && teaser != null)
            {
                teaser.nextPanel = finish.gameObject;
                teaser.lifetime = 10;
                UI.instance.ShowPanel(teaser.gameObject);
            }
            else
            {
                UI.instance.ShowPanel(finish);
            }
        };
    }

    private void Restart()
    {
        // Time scale and listener volume are reset to 1 and the static checkpoint data is cleared
        // before the level reloads.
        Time.timeScale = 1;
        AudioListener.volume = 1;
        GSRideController.checkpointData = null;

        AdMob.IncreaseTenCount();
        UI.instance.ReloadLevel();
    }

    public void StartVideoRecording()
    {

    }
}
