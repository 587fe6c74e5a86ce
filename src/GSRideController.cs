using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs one ride of a level scene: input, race time, coins and stars, checkpoints, progress and the
/// finish. Announces itself with "ControllerStarted" and the end with "ControllerFinished".
/// </summary>
public class GSRideController : MonoBehaviour
{
    public static GSRideController instance;

    /// <summary>
    /// Set by UI.ReloadLevel just before the level is loaded again.
    /// </summary>
    public static bool restart;

    /// <summary>
    /// The last checkpoint reached; a reload resumes from it until it is cleared (null).
    /// </summary>
    public static GSCheckpointData checkpointData;

    public IGSInput input;

    public float distanceTime;
    /// <summary>
    /// Player and ghost progress from start (0) to finish (1); 0 for the ghost means none.
    /// </summary>
    public float distanceProgress;
    public float shadowProgress;

    private int coins;
    private GSBonusPositions stars;
    private bool isFinished;
    private bool isFailed;
    private List<GSFrame> record = new List<GSFrame>();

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
        if (!isFinished && !isFailed)
            distanceTime += Time.deltaTime;
    }

    /// <summary>
    /// Checkpoint places as fractions of the way from this controller (the start) to the finish.
    /// </summary>
    public float[] GetCheckpointPositions()
    {
        var finish = (GSFinishPoint)FindObjectOfType(typeof(GSFinishPoint));
        if (!finish)
            return new float[0];

        float start = transform.position.z;
        float length = finish.transform.position.z - start;
        var positions = new List<float>();
        foreach (GSCheckpoint checkpoint in FindSceneObjectsOfType(typeof(GSCheckpoint)))
        {
            if (length != 0)
                positions.Add(Mathf.Clamp01((checkpoint.transform.position.z - start) / length));
        }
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

    private void onFinishPoint(GSFinishPoint finishPoint)
    {
        if (isFinished || isFailed)
            return;

        isFinished = true;
        distanceProgress = 1;
        Messenger<GSRideController>.Invoke("ControllerFinished", this);
    }

    private void onCheckpoint(GSCheckpoint checkpoint)
    {
        checkpointData = new GSCheckpointData();
        checkpointData.level = UI.CurrentLevel != null ? UI.CurrentLevel.scene : Application.loadedLevelName;
        checkpointData.checkpointPosition = checkpoint.transform.position;
        checkpointData.coins = coins;
        checkpointData.distanceTime = distanceTime;
        checkpointData.distanceBonus = stars;
        if (Camera.main)
            checkpointData.cameraPosition = Camera.main.transform.position;
        checkpointData.record = record.ToArray();
    }

    /// <summary>
    /// A star pays its prize once; positions not captured in earlier rides pay more.
    /// </summary>
    private void onBonus(GSBonus bonus)
    {
        if (stars.IsSet(bonus.Position))
            return;

        int from = coins;
        int levelIndex = UI.CurrentLevel != null ? UI.CurrentLevel.index : 0;
        var captured = UI.CurrentLevel != null ? UI.CurrentLevel.Stars : GSBonusPositions.None;
        coins += GSApp.GetStarPrize(captured, bonus, levelIndex);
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
