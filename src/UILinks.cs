/*
 * Rebuilds the grid of link items from product info on each activation. The old items are
 * destroyed immediately so that Reposition only lays out the new ones.
 */
using UnityEngine;

public class UILinks : MonoBehaviour {
	#region Fields and Properties

	public UILinkItem item;
	public UIGrid grid;

	#endregion

	#region Unity methods

	protected void Start()
	{
		useGUILayout = false;
	}

	#endregion

	#region Protected methods

	protected void Activate () {
		foreach (UILinkItem v in grid.GetComponentsInChildren<UILinkItem>()) {
			DestroyImmediate(v.gameObject);
		}
		
		foreach (LinkInfo info in ProductInfo.Instance.links) {
			UILinkItem i = item.Clone();
			i.info = info;
			i.transform.parent = grid.transform;
			i.transform.localPosition = Vector3.zero;
			i.transform.localScale = Vector3.one;
			i.transform.localRotation = Quaternion.identity;
		}
		grid.Reposition();
	}

	#endregion
}
