/*
 * Builds the coin-purchase screen. On each activation the grid is rebuilt with one view per
 * configured in-app item, each given a GAClick component labelled with the item title, and the
 * earn-for-free entry is appended after them. The coin balance label refreshes on activation and
 * whenever MoneysChanged arrives while the screen is enabled.
 */
using UnityEngine;

public class UIInapp : MonoBehaviour
{
    #region Fields and Properties

    public UIInappView viewSource;
	public Transform freeButtonSource;
    public UIGrid grid;
    public UILabel moneysLabel;
	public GameObject back;
	public GameObject earnForFree;
	public UIFreeShop freeShop;

	#endregion

	#region Protected methods

	protected void Start()
    {
		useGUILayout = false;
	}

    protected void OnEnable()
    {
        Messenger.AddListener("MoneysChanged", moneysChanged);
    }

    protected void OnDisable()
    {
        Messenger.RemoveListener("MoneysChanged", moneysChanged);
    }

    #endregion

    #region Private methods

    private void moneysChanged()
    {
		UpdateView();
    }

    protected void Activate()
    {
        // BroadcastMessage reaches this object's own private UpdateView as well as any children
        // that define one.
        gameObject.BroadcastMessage("UpdateView");

		// Old views are destroyed immediately rather than at frame end, so the Reposition below
		// does not lay them out.
		foreach (UIInappView v in grid.GetComponentsInChildren<UIInappView>())
		{
			DestroyImmediate(v.gameObject);
		}

		int idx = 0;
		foreach (GSInappItem ii in ProductInfo.Instance.inappItems)
        {
			idx++;
			UIInappView v = viewSource.Clone();
			GAClick goal = v.gameObject.AddComponent<GAClick>();
			goal.Action = GA.Actions.GetMoreCoins;
			goal.Label = ii.title;
			
			v.item = ii;
			// Each entry gets a two-digit position prefix; for example, the third item becomes "03
			// " plus its name, and earn-for-free takes the next number.
			v.name = string.Format("{0,2:00} {1}", idx, v.name);
			v.transform.parent = grid.transform;
			v.transform.localScale = Vector3.one;
			v.transform.localPosition = Vector3.zero;
			v.transform.localRotation = Quaternion.identity;
		}

		earnForFree.name = string.Format("{0,2:00} {1}", ++idx, earnForFree.name);
		earnForFree.gameObject.SetActive(true);
		grid.Reposition();
	}

	private void UpdateView()
	{
		moneysLabel.text = GSApp.Moneys.ToString();
	}

	#endregion

	#region Button actions

	protected void Back()
    {
        UI.instance.ShowPanel(back);
    }


	protected void EarnForFree()
    {
		// When the free shop has no items, the offer wall is opened instead.
		if (freeShop.HasItems())
		{
			UI.instance.ShowPanel(freeShop);
		}
		else
		{
			TapJoyHandler.startOfferWall();
		}
    }

    #endregion
}
