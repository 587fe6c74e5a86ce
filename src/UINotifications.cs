/*
 * Lists the player's notifications as cloned rows in a grid and marks them all read when the panel
 * activates. Initialize rebuilds the rows. RemoveItem deletes one entry from
 * NotificationController and from the grid. Fight hides the grid, loads the opponent's recorded
 * run from the server, and starts that level against it.
 */
using UnityEngine;

public class UINotifications : MonoBehaviour
{
	public UINotificationView ViewSource;
	public UIGrid Grid;
	public UILabel ProgressLabel;
	public GameObject Back;

	private void Start()
	{
		useGUILayout = false;
	}

	private void Activate()
	{
		Initialize();

		NotificationController.SetAllReaded();
	}

	private void Initialize()
	{
		Grid.gameObject.SetActive(true);
		ProgressLabel.text = Localizator.Get(LocalizatorStrings.LoadingNotifications);
		//clear previous data
		foreach(var component in Grid.GetComponentsInChildren<UINotificationView>())
		{
			// Removed at once rather than at frame end, so old rows are gone before Reposition
			// lays out the new ones below.
			DestroyImmediate(component.gameObject);
		}
		
		//load new data
		foreach(var notification in NotificationController.Notifications)
		{
			UINotificationView notifView = ComponentUtils.Clone(ViewSource);
			notifView.notification = notification;
			notifView.transform.parent = Grid.transform;
			notifView.transform.localPosition = Vector3.zero;
			notifView.transform.localScale = Vector3.one;
			notifView.transform.localRotation = Quaternion.identity;
			notifView.UpdateItem();
		}
		Grid.Reposition();
		ProgressLabel.text = string.Empty;
	}

	public void RemoveItem(UINotificationView view)
	{
		NotificationController.Delete(view.notification.id);
		// Destroy is deferred to the end of the frame, so the row leaves the grid before Reposition.
		view.transform.parent = null;
		Destroy(view.gameObject);
		Grid.Reposition();
	}

	public void Fight(UINotificationView view)
	{
		Grid.gameObject.SetActive(false);
		ProgressLabel.text = Localizator.Get(LocalizatorStrings.LoadingShadow);
		ProgressLabel.gameObject.SetActive(true);
		// The delegate receives the loaded ScoreInfo and stores it on the level as OpponentScore
		// before LoadLevel, so the level starts with that opponent.
		Server.LoadShadow(view.notification.scoreId.ToString(), delegate(ScoreInfo scoreInfo) {
			LevelInfo level = ProductInfo.Instance.GetLevel(view.notification.levelId);
			level.OpponentScore = scoreInfo;
			ProgressLabel.text = Localizator.Get(LocalizatorStrings.LoadingLevel);
			UI.instance.LoadLevel(level);
			ProgressLabel.gameObject.SetActive(false);
		});
	}
}
