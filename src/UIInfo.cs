/*
 * Info screen whose Support button opens the support URL taken from product info.
 */
using UnityEngine;

public class UIInfo : MonoBehaviour
{
    #region Protected methods

    void Start()
    {
        useGUILayout = false;
    }

    #endregion

    #region Button actions

    private void Support()
    {
        Application.OpenURL(ProductInfo.Instance.supportUrl);
    }

    #endregion
}
