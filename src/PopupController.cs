using UnityEngine;

public class PopupController : MonoBehaviour
{
    public static PopupController instance;
    public static bool isShowPopup;

    public GameObject popupLikeGame;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shows the rating popup once a day: CheckDaily sets CheckShowLikeGame to 0 on each new day.
    /// </summary>
    public void ShowPopUpLikeGame()
    {
        if (PlayerPrefs.GetInt("CheckShowLikeGame", 0) != 0)
            return;
        PlayerPrefs.SetInt("CheckShowLikeGame", 1);
        popupLikeGame.SetActive(true);
        isShowPopup = true;
    }
}
