/*
 * Holds a coin label and sprite reference; it has no behavior.
 */
using UnityEngine;

public class GSBonusCoins : MonoBehaviour {

	public UILabel CoinsLabel;
	public UISprite CoinsTexture;
}
