/*
 * Race progress bar that places checkpoint, player and opponent markers between the start and
 * finish points, where 0 is the start and 1 the finish.
 */
using UnityEngine;

public class UIProgress : MonoBehaviour {
	public Transform start;
	public Transform finish;
	public Transform[] checkpoints;
	public Transform player;
	public Transform opponent;
	
	// Use this for initialization
	void Start () {
		useGUILayout = false;
	}
	
	public void Initialize(float[] positions)
	{
		for(int i = 0; i < checkpoints.Length; i++)
		{
			var point = checkpoints[i];
			// Markers past the end of positions are hidden. With three markers and positions 0.25
			// and 0.5, two are placed and the third is hidden.
			if(i < positions.Length)
			{
				point.position = Vector3.Lerp(start.position, finish.position, positions[i]);
				point.gameObject.SetActive(true);
			}
			else
			{
				point.gameObject.SetActive(false);
			}
		}
	}
	
	public void UpdateProgress(float playerProgress, float opponentProgress)
	{
		player.position = Vector3.Lerp(start.position, finish.position, playerProgress);

		// A progress of exactly 0 hides the opponent marker; any other value shows it in grey.
		if(opponentProgress == 0.0f)
		{
			opponent.gameObject.SetActive(false);
		}
		else
		{
			opponent.GetComponent<UIWidget>().color = Color.gray;
			opponent.gameObject.SetActive(true);
			opponent.position = Vector3.Lerp(start.position, finish.position, opponentProgress); 
		}
	}
}
