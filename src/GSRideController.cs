using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs one ride of a level scene: spawns the painted bike with the dressed rider at this start (or at
/// the stored checkpoint on a restart), drives it from the input, counts race time, coins and stars,
/// records the ride as GSFrame frames, replays the opponent's shadow as a ghost, follows the bike with
/// the camera and reports the finish. Announces itself with "ControllerStarted" and the end with
/// "ControllerFinished".
/// </summary>
public class GSRideController : MonoBehaviour
{
    public static GSRideController instance;

    /// <summary>
    /// Set by UI.ReloadLevel just before the level is loaded again: the ride resumes from checkpointData.
    /// </summary>
    public static bool restart;

    /// <summary>
    /// The last checkpoint reached; a reload resumes from it until it is cleared (null).
    /// </summary>
    public static GSCheckpointData checkpointData;

    /// <summary>
    /// Race seconds between two recorded frames.
    /// </summary>
    public const float FrameStep = 0.1f;

    public IGSInput input;
    public GSBike bike;

    public float distanceTime;
    /// <summary>
    /// Player and ghost progress from start (0) to finish (1); 0 for the ghost means none.
    /// </summary>
    public float distanceProgress;
    public float shadowProgress;

    private int coins;
    private GSBonusPositions stars;
    private bool isFinished, isFailed, resumed, touched, accelerometer;
    private List<GSFrame> record = new List<GSFrame>();
    private GSFrame[] shadow;
    private int cursor;
    private Transform ghost, cam;
    private Vector3 cameraOffset;
    private float length = 1, nextFrame;

    public int Coins { get { return coins; } }
    public GSBonusPositions Stars { get { return stars; } }
    public bool IsFinished { get { return isFinished; } }

    protected void Awake()
    {
        useGUILayout = false;
        instance = this;
    }

    protected void Start()
    {
        var level = UI.CurrentLevel;
        var finish = (GSFinishPoint)FindObjectOfType(typeof(GSFinishPoint));
        if (finish)
            length = finish.transform.position.z - transform.position.z;
        accelerometer = UserPrefs.Get(UserPrefs.Options.Accelerometer);
        var position = transform.position;
        if (Camera.main)
        {
            cam = Camera.main.transform;
            cameraOffset = cam.position - position;
        }

        if (!restart || checkpointData == null || checkpointData.level != level.scene)
            checkpointData = null;
        restart = false;
        if (checkpointData != null)
        {
            resumed = true;
            position = checkpointData.checkpointPosition;
            coins = checkpointData.coins;
            stars = checkpointData.distanceBonus;
            distanceTime = checkpointData.distanceTime;
            record.AddRange(checkpointData.record);
            if (cam)
                cam.position = checkpointData.cameraPosition;
        }
        else
        {
            GA.LevelStartInfoCommit(level.Title);
        }

        bike = spawn(GSApp.Bike, position, GSApp.Character);

        var opponent = level.OpponentScore;
        shadow = GSFrame.FromText(opponent != null ? opponent.shadow : null);
        if (shadow.Length > 0)
        {
            var g = spawn(string.IsNullOrEmpty(opponent.bike) ? GSApp.Bike : opponent.bike, transform.position, opponent.character);
            g.GetComponentInChildren<GSCharacter>().isShadow = true;
            g.SendMessage("BecameShadow", SendMessageOptions.DontRequireReceiver);
            // The ghost only shows the shadow: nothing of it may collide, trigger or drive.
            foreach (var type in new[] { typeof(Joint), typeof(GSWheel), typeof(GSBike), typeof(Rigidbody), typeof(Collider), typeof(ParticleEmitter) })
                foreach (var c in g.GetComponentsInChildren(type))
                    DestroyImmediate(c);
            ghost = g.transform;
        }

        Messenger<GSRideController>.Invoke("ControllerStarted", this);
    }

    protected void OnEnable()
    {
        Messenger<GSFinishPoint>.AddListener("FinishPoint", onFinishPoint);
        Messenger<GSCheckpoint>.AddListener("Checkpoint", onCheckpoint);
        Messenger<GSBonus>.AddListener("OnBonus", onBonus);
        Messenger<Transform>.AddListener("Fail", onFail);
    }

    protected void OnDisable()
    {
        Messenger<GSFinishPoint>.RemoveListener("FinishPoint", onFinishPoint);
        Messenger<GSCheckpoint>.RemoveListener("Checkpoint", onCheckpoint);
        Messenger<GSBonus>.RemoveListener("OnBonus", onBonus);
        Messenger<Transform>.RemoveListener("Fail", onFail);
    }

    protected void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    protected void Update()
    {
        if (bike && !isFinished && !isFailed)
        {
            distanceTime += Time.deltaTime;
            if (input != null)
                drive();
            distanceProgress = Progress(bike.transform.position.z);
            if (distanceTime >= nextFrame)
                recordFrame();
        }
        if (ghost)
            replay();
    }

    protected void LateUpdate()
    {
        // After a fall the fail panel takes the camera.
        if (cam && bike && !isFailed)
            cam.position = Vector3.Lerp(cam.position, bike.transform.position + cameraOffset, Mathf.Clamp01(Time.deltaTime * 5));
    }

    /// <summary>
    /// Share of the way from this start to the finish at world depth z, 0..1.
    /// </summary>
    public float Progress(float z)
    {
        return Mathf.Clamp01((z - transform.position.z) / length);
    }

    /// <summary>
    /// A clear victory takes every star in one go (not resumed from a checkpoint) within the level's average time.
    /// </summary>
    public static bool ClearVictory(GSBonusPositions stars, float time, float avgTime, bool resumed)
    {
        return stars == (GSBonusPositions.First | GSBonusPositions.Second | GSBonusPositions.Third) && !resumed && time <= avgTime;
    }

    /// <summary>
    /// Checkpoint places as fractions of the way from this controller (the start) to the finish.
    /// </summary>
    public float[] GetCheckpointPositions()
    {
        var positions = new List<float>();
        foreach (GSCheckpoint checkpoint in FindSceneObjectsOfType(typeof(GSCheckpoint)))
            positions.Add(Progress(checkpoint.transform.position.z));
        positions.Sort();
        return positions.ToArray();
    }

    /// <summary>
    /// Restarts the level from the last checkpoint with normal time and sound.
    /// </summary>
    public void Restart()
    {
        Time.timeScale = 1;
        AudioListener.volume = 1;
        UI.instance.ReloadLevel();
    }

    /// <summary>
    /// A clone of the bike of a config ("Bike1_Red"), painted, at position, facing as this start, its rider
    /// dressed in the character config.
    /// </summary>
    private GSBike spawn(string bikeConfig, Vector3 position, string character)
    {
        var b = GSApp.GetBikeSource(bikeConfig).gameObject.Clone().GetComponent<GSBike>();
        b.transform.position = position;
        b.transform.rotation = transform.rotation;
        b.Painter.Paint(GSApp.GetPaintSource(bikeConfig));
        b.GetComponentInChildren<GSCharacter>().config = string.IsNullOrEmpty(character) ? GSApp._defaultCharacterSet : character;
        return b;
    }

    private void drive()
    {
        bool throttle = input.IsThrottlePressed(), brake = input.IsBrakePressed(), jump = input.IsJumpPressed();
        bool left = input.IsTiltLeftPressed(), right = input.IsTiltRightPressed();
        if (!touched && (throttle || brake || jump || left || right))
        {
            touched = true;
            Messenger.Invoke("RemoveTutorial");
        }
        bike.throttle = throttle ? 1 : 0;
        bike.brake = brake ? 1 : 0;
        // Tilt 0 leans back, 1 forward; a device rolled by 30 degrees or so leans fully.
        bike.tilt = accelerometer ? Mathf.Clamp01(0.5f - Input.acceleration.y) : 0.5f + (right ? 0.5f : 0) - (left ? 0.5f : 0);
        if (jump)
            bike.Jump();
    }

    private void recordFrame()
    {
        var t = bike.transform;
        // The lean is the turn about X away from the start's facing.
        var q = t.rotation * Quaternion.Inverse(transform.rotation);
        record.Add(new GSFrame { time = distanceTime, position = t.position, angle = 2 * (float)System.Math.Atan2(q.x, q.w) * Mathf.Rad2Deg, tilt = bike.tilt });
        nextFrame = distanceTime + FrameStep;
    }

    private void replay()
    {
        while (cursor < shadow.Length - 1 && shadow[cursor + 1].time <= distanceTime)
            cursor++;
        GSFrame a = shadow[cursor], b = shadow[Mathf.Min(cursor + 1, shadow.Length - 1)];
        float k = b.time > a.time ? Mathf.Clamp01((distanceTime - a.time) / (b.time - a.time)) : 0;
        float turn = b.angle - a.angle;
        turn -= 360 * Mathf.Round(turn / 360);
        ghost.position = Vector3.Lerp(a.position, b.position, k);
        ghost.rotation = Quaternion.AngleAxis(a.angle + turn * k, Vector3.right) * transform.rotation;
        // The ghost's GSBike is gone, so its limbs take the recorded tilt here.
        ghost.GetComponent<GSLimbs>().tilt = Mathf.Lerp(a.tilt, b.tilt, k);
        shadowProgress = Progress(ghost.position.z);
    }

    /// <summary>
    /// Pays the ride (stars and CalculateCoins), reports it to the level with its shadow, counts the race
    /// and the duel, then slows time down before announcing the end.
    /// </summary>
    private void onFinishPoint(GSFinishPoint finishPoint)
    {
        if (isFinished || isFailed || !bike)
            return;

        isFinished = true;
        distanceProgress = 1;
        recordFrame();
        bike.throttle = 0;
        bike.brake = 1;
        bike.tilt = 0.5f;

        var level = UI.CurrentLevel;
        bool clear = ClearVictory(stars, distanceTime, level.avgTime, resumed);
        coins += GSApp.CalculateCoins(level.index, length, distanceTime, clear);
        GSApp.TotalRaces++;
        if (level.OpponentScore != null)
            GSApp.Duels++;
        level.Report(length, distanceTime, stars, coins, clear, GSFrame.ToText(record.ToArray()), GSApp.Character, GSApp.Bike);
        StartCoroutine(finish());
    }

    private IEnumerator finish()
    {
        GSApp.Instance.SmoothTimeScale(0.2f, 0.5f);
        // Real time, as the slow motion runs on it.
        float end = Time.realtimeSinceStartup + 1;
        while (Time.realtimeSinceStartup < end)
            yield return null;
        Messenger<GSRideController>.Invoke("ControllerFinished", this);
    }

    private void onCheckpoint(GSCheckpoint checkpoint)
    {
        if (isFinished || isFailed)
            return;

        checkpointData = new GSCheckpointData();
        checkpointData.level = UI.CurrentLevel.scene;
        checkpointData.checkpointPosition = checkpoint.transform.position;
        checkpointData.coins = coins;
        checkpointData.distanceTime = distanceTime;
        checkpointData.distanceBonus = stars;
        if (cam)
            checkpointData.cameraPosition = cam.position;
        checkpointData.record = record.ToArray();
    }

    /// <summary>
    /// A star pays its prize once; positions not captured in earlier rides pay more.
    /// </summary>
    private void onBonus(GSBonus bonus)
    {
        if (isFinished || isFailed || stars.IsSet(bonus.Position))
            return;

        int from = coins;
        var level = UI.CurrentLevel;
        coins += GSApp.GetStarPrize(level.Stars, bonus, level.index);
        stars |= bonus.Position;
        if (UI.instance && UI.instance.game)
            UI.instance.game.ChangeCoinsLabel(from, coins);
    }

    private void onFail(Transform target)
    {
        if (!isFinished)
            isFailed = true;
    }
}
