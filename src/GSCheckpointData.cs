using UnityEngine;

/// <summary>
/// Serializable state kept for a checkpoint: level, position, coins, timing, camera and recorded
/// frames.
/// </summary>
[System.Serializable]
public class GSCheckpointData
{
	public string level;
	public Vector3 checkpointPosition;
	public int coins;
	public float distanceTime;
	public GSBonusPositions distanceBonus;
	public Vector3 cameraPosition;
	public GSFrame[] record;
}
