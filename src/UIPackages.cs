/*
 * Rebuilds the package grid from ProductInfo's package list each time the panel activates, and
 * opens the levels panel for the clicked package.
 */
using UnityEngine;

public class UIPackages : MonoBehaviour {
	public UIPackageItem item;
	public UIGrid grid;
	public UILevels levels;

	// Use this for initialization
	protected void Start () {
		useGUILayout = false;		
	}
	
	protected void Activate()
	{
		//clear
		foreach(var component in grid.GetComponentsInChildren<UIPackageItem>())
		{
			// Destroyed immediately so the old tiles are not laid out again by the Reposition
			// below.
			DestroyImmediate(component.gameObject);
		}

		//load
		foreach(var package in ProductInfo.Instance.packages)
		{
			UIPackageItem uiItem = ComponentUtils.Clone(item);
			uiItem.info = package;
			uiItem.transform.parent = grid.transform;
			uiItem.transform.localPosition = Vector3.zero;
			uiItem.transform.localScale = Vector3.one;
		}

		grid.Reposition();
	}

	public void ItemClick(PackageInfo info)
	{
		levels.package = info;
		UI.instance.ShowPanel(levels);
	}
}
