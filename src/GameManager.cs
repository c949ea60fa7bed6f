using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    /// <summary>
    /// Days in a row that the game was played, as CheckDaily counts them.
    /// </summary>
    public static int numberJoinGameConsecutive;
    /// <summary>
    /// The kind of controls; 2 (accelerometer) hides the swap option.
    /// </summary>
    public static int controlType;

    public bool isOtherDay;
    public bool isRatedGame;

    void Awake()
    {
        Instance = this;
    }
}
