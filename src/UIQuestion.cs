/*
 * Yes/no dialog. Either answer returns to prev, except a yes answer when dontCloseOnAgree is set;
 * after that, handler receives the answer.
 */
using UnityEngine;

public class UIQuestion : MonoBehaviour {
	public System.Action<bool> handler;
	public UILabel title;
	public UILabel text;
	public UIPanel prev;
	public bool dontCloseOnAgree = false;

	public void Yes() {
		press(true);
	}

	public void No() {
		press(false);
	}

	void press(bool res)
	{
		if(!dontCloseOnAgree || !res) {
			UI.instance.ShowPanel(prev);
		}
		if(handler != null) {
			handler(res);
		}
	}
}
