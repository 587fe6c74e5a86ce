/*
 * Lists the levels of one package. Each activation restores the scroll clip, destroys the old
 * tiles and clones one tile per LevelInfo into the grid. A tile click is passed to the UI for a
 * level check.
 */
using UnityEngine;

public class UILevels : MonoBehaviour
{
    #region Fields and Properties
    [HideInInspector]
    public PackageInfo package;
    public UILevelItem item;
    public UIGrid grid;
	public UIPanel clip;
	public UILevelScores scores;

	private Vector3 org;
	private Vector4 orgRange;

    #endregion

    #region Protected methods

    protected void Awake ()
	{
		useGUILayout = false;
		// Clip position and range are stored once, so every activation can return the scroll view
		// to this starting place.
		org = clip.transform.localPosition;
		orgRange = clip.clipRange;
	}

	protected void Activate()
	{
		clip.transform.localPosition = org;
		clip.clipRange = orgRange;

        foreach (UILevelItem v in grid.GetComponentsInChildren<UILevelItem>())
        {
            // Immediate destruction keeps the removed tiles out of the Reposition that follows.
            DestroyImmediate(v.gameObject);
        }

        foreach (LevelInfo info in package.levels)
        {
            UILevelItem i = item.Clone();
            i.info = info;
            i.transform.parent = grid.transform;
            i.transform.localPosition = Vector3.zero;
            i.transform.localScale = Vector3.one;
            i.UpdateItem();
        }
        grid.Reposition();
    }

	private void UpdateItems()
	{
	}

    #endregion

    #region Public methods

    public void ItemClick(LevelInfo info)
    {
        UI.instance.CheckLevel(info);
    }

    #endregion
}
