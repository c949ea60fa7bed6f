/*
 * Tracks how many consecutive calendar days the game has been opened, using a join time and count
 * stored through HelperScript, and on Start writes the updated count back to GameManager and
 * storage.
 */
using System;
using UnityEngine;

public class CheckDaily : MonoBehaviour
{
    #region Use this for Check Notice Daily Function
    void Start()
    {
        GameManager.numberJoinGameConsecutive = HelperScript.GetNumberJoinGame();
        checkTimeDaily(DateTime.Now.ToString());
    }

    private void checkTimeDaily(string stringTime)
    {
        DateTime dateTimeNow = System.DateTime.Parse(stringTime);
        string timeOld = HelperScript.GetTimeJoinGame();
        // On first run, now is stored so the parse below succeeds; totalDays is then below 1, so
        // the count stays 1.
        if (timeOld.Equals(string.Empty))
        {
            HelperScript.SetTimeJoinGame(stringTime);
            GameManager.numberJoinGameConsecutive = 1;
            PlayerPrefs.SetInt("CheckShowLikeGame", 0);
        }

        DateTime datetimeOld = System.DateTime.Parse(HelperScript.GetTimeJoinGame());
        var midnightOld = new DateTime(datetimeOld.Year, datetimeOld.Month, datetimeOld.Day, 0, 0, 0);

        // This is measured from midnight of the stored day. A last join at 23:00 Monday and now
        // 00:30 Tuesday gives about 1.02, so the streak grows; 00:30 Wednesday gives 2.02, so it
        // resets; below 1 changes nothing.
        double totalDays = (dateTimeNow - midnightOld).TotalDays;
        if (totalDays >= 2)
        {
            PlayerPrefs.SetInt("CheckShowLikeGame", 0);
            HelperScript.SetTimeJoinGame(stringTime);
            GameManager.numberJoinGameConsecutive = 1;
        }
        else if (totalDays >= 1)
        {
            PlayerPrefs.SetInt("CheckShowLikeGame", 0);
            HelperScript.SetTimeJoinGame(stringTime);
            GameManager.numberJoinGameConsecutive++;
            if (GameManager.numberJoinGameConsecutive >= 3)
            {
                GameManager.Instance.isOtherDay = true;
            }
        }
        HelperScript.SetNumberJoinGame(GameManager.numberJoinGameConsecutive);
    }
    #endregion Function Check The Daily
}
