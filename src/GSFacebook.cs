/*
 * Singleton that runs Facebook login, like, invite and share actions only after a connectivity
 * check. Each request records a usage flag, then a coroutine checks reachability and a ping that
 * must finish within 3 seconds. On failure it shows the UI internet warning instead of running the
 * action.
 */
using UnityEngine;
using System.Collections;

public class GSFacebook : MonoBehaviour 
{
    static GSFacebook instance;

    public static GSFacebook Instance
    {
        get
        {
            // Falls back to a scene search when Awake has not run yet or the instance was
            // destroyed.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(GSFacebook)) as GSFacebook;
                if (!instance)
                    Debug.LogError("There needs to be one active GSFacebook script on a GameObject in your scene.");
            }

            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public void Login() 
    {
        // The flag is set before the connection check, so it is recorded even when the login never
        // runs.
        GSApp.HasEverLoggedInFb = true;
        Try(() =>
            {
                Facebook.Login();
            });
    }

    public void Like() 
    {
        GSApp.HasEverLiked = true;
        Try(() =>
        {
            Facebook.Like();
        });
    }

    public void Invite()
    {
        GSApp.HasEverInvitedFriend = true;
        Try(() =>
                {
                    Facebook.InviteFriends();
                });
    }
    
    public void ShareVictory(System.Action callback)
    {
        Try(callback);
    }

    void Try(System.Action callback)
    {
        // Only the newest request waits, because a pending check and its callback are dropped when
        // another request arrives.
        StopAllCoroutines();

        StartCoroutine(C_ConnectionChecker(callback));
    }

    IEnumerator C_ConnectionChecker(System.Action callback)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ConnectionFail();
        }
        else
        {
            float pingingTime = 0f;
            float maxPingingTime = 3f;
            Ping ping = new Ping("8.8.8.8");

            // The ping is polled once per frame with accumulated frame time; after 3 s it reports
            // failure and stops.
            while (!ping.isDone)
            {
                pingingTime += Time.deltaTime;
                if (pingingTime > maxPingingTime)
                {
                    ConnectionFail();
                    yield break;
                }
                yield return null;   
            }

            if (pingingTime > maxPingingTime)
            {
                ConnectionFail();
            }
            else
            {
                callback();
            }
        }
    }

    void ConnectionFail()
    {
        UI.instance.ShowInternetWarning(null);
    }
}
