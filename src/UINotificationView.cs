/*
 * A single row in the notification list. It fills its label and avatar from the assigned
 * notification, and passes play and remove presses to the nearest parent UINotifications, which
 * owns the list.
 */
using UnityEngine;

public class UINotificationView : MonoBehaviour
{
	public Notification notification;
	public UITexture Avatar;
	public UILabel Text;
	public UIButton PlayButton;
	public UIButton RemoveButton;

	public void UpdateItem()
	{
		Text.text = string.Format(Localizator.Get(LocalizatorStrings.BeatYou), notification.opponentName, ProductInfo.Instance.GetLevel(notification.levelId).Title);
		Facebook.GetAvatar(notification.opponentId, Avatar);
	}

	private void Fight()
	{
		var notifs = ComponentUtils.GetParentComponent<UINotifications>(this);
		notifs.Fight(this);
	}
	
	private void Remove()
	{
		var notifs = ComponentUtils.GetParentComponent<UINotifications>(this);
		notifs.RemoveItem(this);
	}
}
