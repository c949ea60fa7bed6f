/*
 * Each test builds only the components a behaviour needs, steps the Host frame loop and checks
 * PlayerPrefs, statics and layout values. SceneTest starts every test on an empty scene and a new
 * PlayerPrefs file. Tests run one at a time because Host, PlayerPrefs, environment variables and
 * the game's statics are shared by all of them.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a new scene on an empty PlayerPrefs file.</summary>
public abstract class SceneTest
{
    /// <summary>
    /// The prefs path is set and its file deleted before Host.Reset drops the loaded table, so the
    /// next PlayerPrefs read starts empty.
    /// </summary>
    protected SceneTest()
    {
        var path = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", path);
        File.Delete(path);
        Host.Reset();
        // Statics outlive a test, so these two are put back by hand.
        GameManager.controlType = 0;
        PopupController.isShowPopup = false;
    }

    /// <summary>
    /// Each GameObject is named after its component type, so repeated Make&lt;RectTransform&gt;
    /// calls give separate objects with the same name.
    /// </summary>
    protected static T Make<T>() where T : Component, new() => new GameObject(typeof(T).Name).AddComponent<T>();
}

public class DailyStreakTests : SceneTest
{
    /// <summary>
    /// Stores a join time daysSinceStored days back and a count, then sets CheckShowLikeGame to 1.
    /// A test can then see whether the day check reset it to 0.
    /// </summary>
    GameManager RunDay(int daysSinceStored, int storedCount)
    {
        HelperScript.SetTimeJoinGame(DateTime.Now.AddDays(-daysSinceStored).ToString());
        HelperScript.SetNumberJoinGame(storedCount);
        PlayerPrefs.SetInt("CheckShowLikeGame", 1);
        return FirstFrame();
    }

    GameManager FirstFrame()
    {
        var manager = Make<GameManager>();
        Make<CheckDaily>();
        // The tests read the streak after this single frame, which runs every Awake and Start.
        Host.Step();
        return manager;
    }

    [Fact]
    public void FirstRunStoresTheDayAndStartsAtOne()
    {
        // With no stored time, the count starts at 1 and today is stored.
        FirstFrame();
        Assert.Equal(1, HelperScript.GetNumberJoinGame());
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(HelperScript.GetTimeJoinGame()).Date);
        Assert.Equal(0, PlayerPrefs.GetInt("CheckShowLikeGame", -1));
    }

    [Fact]
    public void SameDayKeepsTheCount()
    {
        RunDay(0, 4);
        Assert.Equal(4, GameManager.numberJoinGameConsecutive);
        Assert.Equal(1, PlayerPrefs.GetInt("CheckShowLikeGame"));
    }

    [Fact]
    public void NextDayAddsOneAndResetsTheLikeGameNotice()
    {
        // One day later, 1 becomes 2, and two days in a row does not yet set isOtherDay.
        var manager = RunDay(1, 1);
        Assert.Equal(2, HelperScript.GetNumberJoinGame());
        Assert.False(manager.isOtherDay);
        Assert.Equal(0, PlayerPrefs.GetInt("CheckShowLikeGame"));
    }

    [Fact]
    public void ThirdDayInARowSetsIsOtherDay()
    {
        // One day later with 2 stored gives 3, and 3 sets isOtherDay where 2 did not.
        Assert.True(RunDay(1, 2).isOtherDay);
        Assert.Equal(3, GameManager.numberJoinGameConsecutive);
    }

    [Fact]
    public void GapOfTwoDaysResetsToOne()
    {
        // Two days since the stored time breaks the run: 5 drops to 1 and today becomes the stored
        // day.
        RunDay(2, 5);
        Assert.Equal(1, HelperScript.GetNumberJoinGame());
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(HelperScript.GetTimeJoinGame()).Date);
        Assert.Equal(0, PlayerPrefs.GetInt("CheckShowLikeGame"));
    }
}

public class ControlSwapTests : SceneTest
{
    /// <summary>
    /// Every RectTransform here starts at zero, so any non-zero value checked later was set by the
    /// controller.
    /// </summary>
    IngameButtonController Controls(int savedSwap)
    {
        PlayerPrefs.SetInt("SwapControl", savedSwap);
        var controls = Make<IngameButtonController>();
        controls.rectTransJoyStick = Make<RectTransform>();
        controls.rectImgJoyStick = Make<RectTransform>();
        controls.rectPosDefaultJoy = Make<RectTransform>();
        controls.rectTransBtnRun = Make<RectTransform>();
        controls.rectImgBtnRun = Make<RectTransform>();
        controls.rectPosDefaultRun = Make<RectTransform>();
        controls.swap = new GameObject("swap");
        Host.Step(5);
        return controls;
    }

    /// <summary>
    /// The mirrored layout: the joystick is anchored right with its image at (-200, 160), the run
    /// button's pivot is zero and its image's pivot is (-0.8, 0).
    /// </summary>
    static void AssertMirrored(IngameButtonController controls)
    {
        Assert.Equal(Vector2.right, controls.rectTransJoyStick.anchorMin);
        Assert.Equal(new Vector2(-200, 160), controls.rectImgJoyStick.anchoredPosition);
        Assert.Equal(Vector2.zero, controls.rectTransBtnRun.pivot);
        Assert.Equal(new Vector2(-0.8f, 0), controls.rectImgBtnRun.pivot);
    }

    [Fact]
    public void SavedSwapShowsTheMirroredLayoutAfterStart()
    {
        AssertMirrored(Controls(1));
    }

    [Fact]
    public void EachSwapClickTogglesTheLayoutAndSavesIt()
    {
        var controls = Controls(0);
        var swapButton = controls.swap.AddComponent<Button>();
        swapButton.onClick.AddListener(controls.SwapControl);
        swapButton.onClick.Invoke();
        AssertMirrored(controls);
        Assert.Equal(1, PlayerPrefs.GetInt("SwapControl"));
        // A second click is expected to restore the default: joystick anchor zero, default
        // joystick position (200, 160), run anchorMax right and preference 0.
        swapButton.onClick.Invoke();
        Assert.Equal(Vector2.zero, controls.rectTransJoyStick.anchorMin);
        Assert.Equal(new Vector2(200, 160), controls.rectPosDefaultJoy.anchoredPosition);
        Assert.Equal(Vector2.right, controls.rectTransBtnRun.anchorMax);
        Assert.Equal(0, PlayerPrefs.GetInt("SwapControl"));
    }

    [Fact]
    public void ControlTypeTwoHidesSwapAndKeepsTheLayout()
    {
        // With controlType 2, the swap object is hidden and the saved swap of 1 is not applied, so
        // the joystick anchor stays zero.
        GameManager.controlType = 2;
        var controls = Controls(1);
        Assert.False(controls.swap.activeSelf);
        Assert.Equal(Vector2.zero, controls.rectTransJoyStick.anchorMin);
    }
}

public class ScreenAndPanelTests : SceneTest
{
    [Fact]
    public void PlacesObjectsAtTheFourEdgesOfTheMainCamera()
    {
        // Made first, so this camera is the first active Camera and serves as Camera.main.
        var camera = Make<Camera>();
        camera.orthographicSize = 4;
        camera.aspect = 1.5f;
        var placed = Enum.GetValues<ScreenRelativePosition.ScreenEdge>().Select(edge =>
        {
            var p = Make<ScreenRelativePosition>();
            p.screenEdge = edge;
            p.xOffset = 1;
            p.yOffset = 0.5f;
            return p;
        }).ToList();
        Host.Step();
        // Half height is orthographicSize 4 and half width is 4 × 1.5 = 6. The first two places
        // sit at x = ±(6 + 1) = ±7, y 0.5, and the last two at y = ±(4 + 0.5) = ±4.5, x 1.
        Assert.Equal(new[] { "-7 0.5", "7 0.5", "1 4.5", "1 -4.5" },
            placed.Select(p => $"{p.transform.position.x} {p.transform.position.y}"));
    }

    [Fact]
    public void DisablePanelHidesTheCongratulationPanel()
    {
        var congra = Make<EntityCongra>();
        // DisablePanel is called before any frame step, so it works without Awake or Start.
        congra.DisablePanel();
        Assert.False(congra.gameObject.activeSelf);
    }

    /// <summary>
    /// DeclaredOnly and the expected array require exactly these two public instance fields, in
    /// this order.
    /// </summary>
    [Fact]
    public void TheMovementConfigAssetStoresBothSpeeds()
    {
        // The engine serializes a ScriptableObject's public fields into its asset, never its properties.
        Assert.Equal(new[] { "SpeedMoving", "SpeedRunning" }, typeof(MovementConfig)
            .GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Select(f => f.Name));
    }
}

public class NoticeDailyTests : SceneTest
{
    /// <summary>
    /// Set before the first frame, so a test can tell when no item matched and the image was left
    /// alone.
    /// </summary>
    readonly Sprite before = new Sprite { name = "before" };
    GameObject popupLikeGame;

    /// <summary>
    /// Sprites are named by index from "0" to "6". The notice sits at PanelName.NoticeDaily, the
    /// like-game popup starts hidden, and one frame runs before the notice is returned.
    /// </summary>
    NoticeDaily Notice(string itemDaily, bool isRatedGame = false)
    {
        PlayerPrefs.SetString("ItemDaily", itemDaily);
        Make<GameManager>().isRatedGame = isRatedGame;
        var notice = Make<NoticeDaily>();
        notice.btnExit = Make<Button>();
        notice.imgItemDaily = Make<Image>();
        notice.imgItemDaily.sprite = before;
        notice.spriteItems = Enumerable.Range(0, 7).Select(i => new Sprite { name = i.ToString() }).ToArray();
        Make<UIManager>().pages = new[] { notice.gameObject };
        var popups = Make<PopupController>();
        popupLikeGame = popups.popupLikeGame = new GameObject("popup");
        popupLikeGame.SetActive(false);
        var audio = Make<AudioController>();
        audio.audioSource = audio.gameObject.AddComponent<AudioSource>();
        audio.clipClick = new AudioClip { name = "click" };
        Host.Step();
        return notice;
    }

    [Fact]
    public void EscapeClosesTheNoticeAndShowsTheLikeGamePopup()
    {
        var notice = Notice("com.zombie.io.game.online.santa.1.99");
        // The santa item picks index 5, and isShowPopup is expected to be true already after the
        // first frame.
        Assert.Equal("5", notice.imgItemDaily.sprite.name);
        Assert.True(PopupController.isShowPopup);
        var stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        Host.Press(KeyCode.Escape);
        Host.Step();
        Console.SetOut(stdout);
        Assert.Contains("plays click", log.ToString());
        // The page is destroyed, so Object's implicit bool gives false.
        Assert.False(notice.gameObject);
        Assert.True(popupLikeGame.activeSelf);
        Assert.True(PopupController.isShowPopup);
        Assert.Equal(1, PlayerPrefs.GetInt("CheckShowLikeGame"));
    }

    /// <summary>
    /// Each item text maps to a sprite index, and text that matches none leaves the sprite
    /// "before".
    /// </summary>
    [Theory]
    [InlineData("com.zombie.io.game.online.babiezom.0.99.clone2", "0")]
    [InlineData("com.zombie.io.game.online.doctor.4.99", "1")]
    [InlineData("com.zombie.io.game.online.harley.1.99", "2")]
    [InlineData("com.zombie.io.game.online.joker.20", "3")]
    [InlineData("com.zombie.io.game.online.spider.20", "6")]
    [InlineData("an unknown sku", "before")]
    public void TheStoredItemPicksItsSprite(string itemDaily, string sprite)
    {
        Assert.Equal(sprite, Notice(itemDaily).imgItemDaily.sprite.name);
    }

    [Fact]
    public void ARatedGameClosesWithoutThePopup()
    {
        // With an empty item and a rated game, the exit button closes the page and the like-game
        // popup never opens.
        var notice = Notice("", isRatedGame: true);
        notice.btnExit.onClick.Invoke();
        Assert.False(notice.gameObject);
        Assert.False(popupLikeGame.activeSelf);
        Assert.False(PopupController.isShowPopup);
    }

    [Fact]
    public void ThePopupShowsOnlyOnceADay()
    {
        // With CheckShowLikeGame already 1, ShowPopUpLikeGame returns at once, so the popup stays
        // hidden and isShowPopup stays false.
        PlayerPrefs.SetInt("CheckShowLikeGame", 1);
        Notice("").btnExit.onClick.Invoke();
        Assert.False(popupLikeGame.activeSelf);
        Assert.False(PopupController.isShowPopup);
    }
}
