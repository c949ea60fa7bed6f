/*
 * Reads and writes the join-day count and the stored join time in PlayerPrefs under two fixed
 * keys. When nothing is stored, the count reads as 0 and the time as an empty string. The time is
 * plain text; the tests store DateTime.ToString output.
 */
using UnityEngine;

public static class HelperScript
{
    const string NUMBER_JOIN_GAME = "NumberJoinGame";
    const string TIME_JOIN_GAME = "TimeJoinGame";

    public static int GetNumberJoinGame()
    {
        return PlayerPrefs.GetInt(NUMBER_JOIN_GAME, 0);
    }

    public static void SetNumberJoinGame(int number)
    {
        PlayerPrefs.SetInt(NUMBER_JOIN_GAME, number);
    }

    /// <summary>
    /// string.Empty until the first day is stored.
    /// </summary>
    public static string GetTimeJoinGame()
    {
        return PlayerPrefs.GetString(TIME_JOIN_GAME, string.Empty);
    }

    public static void SetTimeJoinGame(string time)
    {
        PlayerPrefs.SetString(TIME_JOIN_GAME, time);
    }
}
