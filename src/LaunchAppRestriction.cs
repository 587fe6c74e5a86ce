/*
 * Checks at startup whether a configured month and day has passed. With no connection it quits at
 * once. Otherwise it fetches the current date as text from a remote service, splits it on dots
 * into exactly three parts and parses the first as the day and the second as the month. A timeout,
 * a malformed answer or a date outside the allowed window sets a message and starts
 * C_CloseApplication, which raises closing so OnGUI draws the message, then quits after three
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class LaunchAppRestriction : MonoBehaviour
{
    private const string _timeServiceAddress = "scores/date_time";

    public int DeathLineMonth;
    public int DeathLineDay;

    private bool closing;

    private string warningMessage = string.Empty;

    private void Awake()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            warningMessage = "Internet connection required!";
            StartCoroutine(C_CloseApplication());
        }
        else
        {
            StartCoroutine(C_GetCurrentDate());
        }
    }

    private void OnGUI()
    {
        if (closing)
        {
            GUI.Label(new Rect(Screen.width / 2 - 100, Screen.height / 2 - 50, 200, 100), warningMessage);
        }
    }

    private IEnumerator C_GetCurrentDate()
    {
        string serviceUrl = System.IO.Path.Combine("http://time-service.example", _timeServiceAddress);
        var www = new WWW(serviceUrl);

        float time = 0;
        // The coroutine polls once per frame, adding deltaTime, and gives up once more than 5
        // seconds have passed without an answer.
        while (true)
        {
            if (www.isDone)
                break;

            time += Time.deltaTime;

            if (time > 5)
            {
                warningMessage = "Time service not respond, try later!";
                StartCoroutine(C_CloseApplication());
                yield break;
            }

            yield return null;
        }

        string[] dates = www.text.Split('.');

        // The third part is never parsed, but it must be present for the answer to count as valid.
        if (dates.Length != 3)
        {
            BadFormatError();
            yield break;
        }

        int day;
        if (!int.TryParse(dates[0], out day))
        {
            BadFormatError();
            yield break;
        }
        int month;
        if (!int.TryParse(dates[1], out month))
        {
            BadFormatError();
            yield break;
        }

        // The run continues only when DeathLineMonth >= month and DeathLineDay > day; for example,
        // with a deadline of 6/15, the answer "10.05.x" passes because 6 >= 5 and 15 > 10.
        if (((DeathLineMonth >= month) && (DeathLineDay > day)) == false)
        {
            warningMessage = "Testing period is end, thx for test.";
            StartCoroutine(C_CloseApplication());
        }
    }

    private void BadFormatError()
    {
        warningMessage = "Parse answer error, try later!";
        StartCoroutine(C_CloseApplication());
    }

    private IEnumerator C_CloseApplication()
    {
        closing = true;
        // The wait keeps the message on screen before quitting. Application.Quit has no effect in
        // the editor.
        yield return new WaitForSeconds(3);
        Application.Quit();
    }
}
