/*
 * Shows a daily-item notice popup: on Start it marks a popup as open and picks the item image from
 * the saved "ItemDaily" key; closing by button or Escape hides the panel, clears the flag and, if
 * the game isn't rated, opens the like-game popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeDaily : MonoBehaviour
{
    public Button btnExit;
    public Image imgItemDaily;
    public Sprite[] spriteItems;

    const string SKU_BABIEZOM = "com.zombie.io.game.online.babiezom.0.99.clone2";
    const string SKU_HARLEY = "com.zombie.io.game.online.harley.1.99";
    const string SKU_HJOKER = "com.zombie.io.game.online.joker.20";
    const string SKU_SPIDER = "com.zombie.io.game.online.spider.20";
    const string SKU_DOCTORSTRANGE = "com.zombie.io.game.online.doctor.4.99";
    const string SKU_SANTA = "com.zombie.io.game.online.santa.1.99";
    

    void Start()
    {
        btnExit.onClick.AddListener(OnExit);
        // Marked open here and cleared again in OnExit.
        PopupController.isShowPopup = true;
        ChangeImageItem();
    }

    private void ChangeImageItem()
    {
        // A key matching no SKU leaves the image's current sprite in place; SetNativeSize still
        // runs.
        switch (PlayerPrefs.GetString("ItemDaily"))
        {
            case SKU_BABIEZOM:
                imgItemDaily.sprite = spriteItems[0];
                break;
            case SKU_DOCTORSTRANGE:
                imgItemDaily.sprite = spriteItems[1];
                break;
            case SKU_HARLEY:
                imgItemDaily.sprite = spriteItems[2];
                break;
            case SKU_HJOKER:
                imgItemDaily.sprite = spriteItems[3];
                break;
            case SKU_SANTA:
                imgItemDaily.sprite = spriteItems[5];
                break;
            case SKU_SPIDER:
                imgItemDaily.sprite = spriteItems[6];
                break;
        }
        // Resizes the image to the chosen sprite's own pixel size.
        imgItemDaily.SetNativeSize();
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnExit();
        }
    }

    void OnExit()
    {
        AudioController.Click();
        UIManager.instance.HidePage(PanelName.NoticeDaily, true);
        PopupController.isShowPopup = false;

        // The like-game prompt is offered only after the notice closes and only while the game is
        // unrated.
        if (GameManager.Instance.isRatedGame == false)
        {
            PopupController.instance.ShowPopUpLikeGame();
        }
    }
}
