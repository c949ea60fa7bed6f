using UnityEngine;

public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    /// <summary>
    /// The game's pages, indexed by PanelName.
    /// </summary>
    public GameObject[] pages;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Destroys the named page, or only deactivates it when isDestroy is false.
    /// </summary>
    public void HidePage(PanelName panelName, bool isDestroy)
    {
        GameObject page = pages[(int)panelName];
        if (isDestroy)
            Destroy(page);
        else
            page.SetActive(false);
    }
}
