/*
 * Main menu controller. It shows the coin balance, refreshed on MoneysChanged while enabled, and
 * the notifications button with a count of new ones. A coroutine polls the Facebook session every
 * 0.1 seconds and sets the Facebook buttons' visibility. Other buttons route to UI screens; the
 * exit dialog either quits or returns to the panel the question dialog recorded as previous.
 * Activate also destroys the game center button if one is assigned.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIMenu : MonoBehaviour
{
    #region Fields and Properties

    public UIButton scores;
    public UIButton facebook;
    public UIButton facebookLike;
    public UIButton facebookInvite;
    public UILabel moneys;
    public GameObject NotificationCounting;
    public UIButton NotificationButton;
    public UILabel NotificationsCount;
    public UIButton exitButton;
    public UIButton gameCenter;
    public GameObject facebookMoney;

    #endregion

    #region Unity methods

    private void Awake()
    {
        useGUILayout = false;
    }

    private void Activate()
    {
        // The polling loop never ends on its own and runs until the object is disabled;
        // OnMessageClosed starts it again in the same way.
        StartCoroutine(checkButtons());

        UpdateMoney();
        CheckNotifications();
        if (gameCenter)
        {
            // The field is nulled after the object is destroyed, so later activations skip this
            // step.
            Destroy(gameCenter.gameObject);
            gameCenter = null;
        }
    }

    private void CheckNotifications()
    {
        // Visibility is set inside the callback once notifications are checked: the button shows
        // when any exist, and the count badge shows only when some are new.
        NotificationController.CheckUpdate(() =>
        {
            if (NotificationController.Notifications.Count > 0)
            {
                NotificationButton.gameObject.SetActive(true);
                if (NotificationController.NewCount > 0)
                {
                    NotificationCounting.SetActive(true);
                    NotificationsCount.text = NotificationController.NewCount.ToString();
                }
                else
                {
                    NotificationCounting.SetActive(false);
                    NotificationsCount.text = String.Empty;
                }
            }
            else
            {
                NotificationButton.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Hiding the menu under a message stopped the button check.
    /// </summary>
    protected void OnMessageClosed()
    {
        StartCoroutine(checkButtons());
    }

    protected void OnEnable()
    {
        Messenger.AddListener("MoneysChanged", UpdateMoney);
    }

    protected void OnDisable()
    {
        Messenger.RemoveListener("MoneysChanged", UpdateMoney);
    }

    #endregion

    #region Button actions

    protected void GetMoreCoins()
    {
        UI.instance.GetMoreCoins();
    }

    protected void Upgrade()
    {
        // The menu flag is set before the character shop opens; UpgradeBike sets the bike-shop
        // flag in the same way.
        GA.CharacterShopFromMenu = true;
        UI.instance.ShowCustomization();
    }

    protected void UpgradeBike()
    {
        GA.BikeShopFromMenu = true;
        UI.instance.ShowBikeCustomization();
    }

    #endregion

    #region Private methods

    private IEnumerator checkButtons()
    {
        while (true)
        {
            // The login button shows without a session, while like and invite show only with one.
            // The coin badge stays visible until the player has ever logged in to Facebook.
            facebook.gameObject.SetActive(!Facebook.IsSessionValid());
            facebookLike.gameObject.SetActive(Facebook.IsSessionValid());
            facebookInvite.gameObject.SetActive(Facebook.IsSessionValid());
            facebookMoney.SetActive(!GSApp.HasEverLoggedInFb);
            yield return new WaitForSeconds(0.1f);
        }
    }

    protected void GameCenterOpen()
    {

    }

    protected void ShowScores()
    {
        UI.instance.ShowScores();
    }

    protected void ShowNotifications() {
        UI.instance.ShowNotifications();
    }

    protected void Play()
    {
        UI.instance.ShowPackages();
    }

    private void ShowExitDialog()
    {
        UI.instance.Quest(Localizator.Get(LocalizatorStrings.Exit),
            Localizator.Get(LocalizatorStrings.ExitRequest),
            (answer) =>
            {
                // Yes quits the application; no returns to the panel stored as the question
                // dialog's previous panel.
                if (answer)
                {
                    Application.Quit();
                }
                else
                {
                    UI.instance.ShowPanel(UI.instance.quest.prev);
                }
            }, true);
    }
    public void UpdateMoney()
    {
        moneys.text = GSApp.Moneys.ToString();
    }

    #endregion

}
