/*
 * A single tile in the package grid. On Start it shows the package's title, sprite, colour and
 * total score; a click tells the parent UIPackages which package was chosen.
 */
using UnityEngine;

public class UIPackageItem : MonoBehaviour {
	[HideInInspector]
	public PackageInfo info;
	public UILabel title;
	public UISlicedSprite image;
	public UISlicedSprite background;
	public UILabel scores;

	protected void Start() {
		useGUILayout = false;
		title.text = info.title;
		image.spriteName = info.spriteName;
		background.color = info.packageColor;

		int totalScores = info.CalculateScores();
		// A total of 12345 shows as 12,345, while zero or less shows a dash.
		if(totalScores > 0)
		{
			scores.text = totalScores.ToString("#,##0");
		}
		else
		{
			scores.text = "-";
		}
	}

	protected void OnClick() {
		var packages = ComponentUtils.GetParentComponent<UIPackages>(this);
		packages.ItemClick(info);
	}
}
