// The engine's and the scene's part: creates the objects, sets their fields as the scene would,
// runs the frames, and prints what each script did. Then the sign-in SDK against the stand-in server.
using System;
using System.Reflection;
using System.Threading.Tasks;
using ALLATRO.SDK;
using ALLATRO.SDK.Auths;
using SignIn;
using UnityEngine;
using UnityEngine.UI;

// Each component gets its own GameObject named for its role. AddComponent registers it with Host,
// so its Awake and Start wait for the first Host.Step, and every field set below is in place by
// then, as a scene's saved values would be.
T Make<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

// In one frame, every ready component's Awake runs before any Start. So GameManager.Instance is
// set before CheckDaily or NoticeDaily starts.
Make<GameManager>("GameManager");
Make<CheckDaily>("CheckDaily");

var controls = Make<IngameButtonController>("Controls");
controls.rectTransJoyStick = Make<RectTransform>("JoyStick");
controls.rectImgJoyStick = Make<RectTransform>("ImgJoyStick");
controls.rectPosDefaultJoy = Make<RectTransform>("PosDefaultJoy");
controls.rectTransBtnRun = Make<RectTransform>("BtnRun");
// This is the starting layout: joystick image at (200, 160), with z dropped by the
// Vector3-to-Vector2 conversion, and run button anchored right. The printed lines compare it
// before and after a swap click.
controls.rectTransBtnRun.anchorMin = Vector2.right;
controls.rectImgJoyStick.anchoredPosition = new Vector3(200, 160, 0);
controls.rectImgBtnRun = Make<RectTransform>("ImgBtnRun");
controls.rectPosDefaultRun = Make<RectTransform>("PosDefaultRun");
controls.swap = new GameObject("Swap");
var swapButton = controls.swap.AddComponent<Button>();
// The Button only stores listeners, so SwapControl runs only when onClick.Invoke is called below.
swapButton.onClick.AddListener(controls.SwapControl);

// The camera is made before the ScreenRelativePosition objects. Camera.main is the first active
// Camera the host holds, which is this one, with aspect 16/9 unless changed.
Make<Camera>("Main Camera").orthographicSize = ConfigDataScript.DEFAULT_SIZE_CAMERA;
var edges = new ScreenRelativePosition[4];
// One object per ScreenEdge, stored at the index of the edge's number. The array of four must
// therefore cover every value the enum has.
foreach (ScreenRelativePosition.ScreenEdge edge in Enum.GetValues(typeof(ScreenRelativePosition.ScreenEdge)))
{
    var placed = edges[(int)edge] = Make<ScreenRelativePosition>(edge.ToString());
    placed.screenEdge = edge;
    placed.xOffset = 0.5f;
    placed.yOffset = 0.25f;
}

var congra = Make<EntityCongra>("PanelCongra");

// The instance is named after the fileName of MovementConfig's CreateAssetMenu attribute. If that
// attribute were absent, menu would be null and the next line would throw.
var menu = typeof(MovementConfig).GetCustomAttribute<CreateAssetMenuAttribute>();
var movement = ScriptableObject.CreateInstance<MovementConfig>();
movement.name = menu.fileName;
movement.SpeedMoving = 3;
movement.SpeedRunning = 6;

// The notice page; ItemDaily is whatever the PlayerPrefs file holds (one is stored when none is).
if (PlayerPrefs.GetString("ItemDaily") == "")
    PlayerPrefs.SetString("ItemDaily", "com.zombie.io.game.online.santa.1.99");
var notice = Make<NoticeDaily>("NoticeDaily");
notice.btnExit = Make<Button>("BtnExit");
notice.imgItemDaily = Make<Image>("ImgItemDaily");
notice.spriteItems = new Sprite[7];
// The tests map each item to an index, with santa at 5 and spider at 6, and these names follow
// that order.
string[] spriteNames = { "babiezom", "doctorstrange", "harley", "joker", "unused", "santa", "spider" };
for (int i = 0; i < 7; i++)
    notice.spriteItems[i] = new Sprite { name = spriteNames[i] };
// PanelName.NoticeDaily is 0, so this one-page array is where HidePage finds the notice.
Make<UIManager>("UIManager").pages = new[] { notice.gameObject };
var popups = Make<PopupController>("PopupController");
popups.popupLikeGame = new GameObject("PopupLikeGame");
// The popup is hidden at first, so the printed state shows whether ShowPopUpLikeGame turned it on.
popups.popupLikeGame.SetActive(false);
var audio = Make<AudioController>("AudioController");
audio.audioSource = audio.gameObject.AddComponent<AudioSource>();
audio.clipClick = new AudioClip { name = "click" };

// The first of the five frames runs every Awake and Start. The rest run Update and any coroutine
// that comes due within the 0.1 s the frames add (5 × 0.02).
Host.Step(5);
Console.WriteLine($"Daily streak: {GameManager.numberJoinGameConsecutive} day(s), isOtherDay {GameManager.Instance.isOtherDay}, CheckShowLikeGame {PlayerPrefs.GetInt("CheckShowLikeGame", 0)}");
void PrintLayout(string when) => Console.WriteLine($"Controls {when}: SwapControl {PlayerPrefs.GetInt("SwapControl", 0)}, joystick anchor {controls.rectTransJoyStick.anchorMin} at {controls.rectImgJoyStick.anchoredPosition}, run anchor {controls.rectTransBtnRun.anchorMin}, swap shown {controls.swap.activeSelf}");
PrintLayout("after Start");
// This stands in for a tap on the swap button. It runs SwapControl, and the tests expect that to
// flip the SwapControl preference between 0 and 1.
swapButton.onClick.Invoke();
PrintLayout("after a swap click");
foreach (var placed in edges)
    Console.WriteLine($"{placed.screenEdge} edge: {placed.transform.position}");
congra.DisablePanel();
Console.WriteLine($"Congratulation panel shown: {congra.gameObject.activeSelf}");
Console.WriteLine($"MovementConfig '{movement.name}' ({menu.menuName}): moving {movement.SpeedMoving}, running {movement.SpeedRunning}");

Console.WriteLine($"Notice: ItemDaily {PlayerPrefs.GetString("ItemDaily")}, sprite {notice.imgItemDaily.sprite?.name ?? "(unchanged)"}, isShowPopup {PopupController.isShowPopup}");
// The key counts as down for the next Step only, because Step empties Input at the end of each
// frame.
Host.Press(KeyCode.Escape);
Host.Step();
// The bool cast goes through Object's implicit operator, which turns false once the page is
// destroyed.
Console.WriteLine($"After Escape: page still there {(bool)notice.gameObject}, isShowPopup {PopupController.isShowPopup}, like-game popup shown {popups.popupLikeGame.activeSelf}");

// Disposing closes the listener, which ends the server's loop, so every Ask below has to finish
// inside this block.
using (new SignInServer())
{
    TaskCompletionSource<string> reply = null;
    long userId = 0;
    var auth = new AuthManager("example-api-key", "config-password");
    // One success listener serves both token calls. It also copies the user id into userId, so the
    // link step can use it.
    auth.getAccessTokenSuccessListener = auth.AuthLinkIdSuccessListener = (token, id) => reply.TrySetResult($"token {token}, user {userId = id}");
    auth.getLinkIdCodeSuccessListener = code => reply.TrySetResult(code);
    // All three failure listeners share one lambda that prints code, message and data.
    auth.getAccessTokenFailListener = auth.getLinkIdCodeFailListener = auth.AuthLinkIdFailListener = (code, message, data) => reply.TrySetResult($"failed {code} {message}: {data}");
    string Ask(string what, Action call)
    {
        // Each call gets a fresh TaskCompletionSource. The listeners capture the variable, not its
        // value, so they complete whichever one is current, and TrySetResult drops any second
        // result.
        reply = new TaskCompletionSource<string>();
        call();
        // Waits up to 10 s for a listener. On timeout it prints "no answer" and the next call
        // still runs.
        string answer = reply.Task.Wait(10000) ? reply.Task.Result : "no answer";
        Console.WriteLine($"{what}: {answer}");
        return answer;
    }
    Ask("GetAccessToken player-1", () => auth.GetAccessToken(SDKEnum.Provider.Google, "player-1", false));
    // Taken after the first call, so the link code below belongs to player-1's user.
    long firstUser = userId;
    Ask("GetAccessToken player-1 again", () => auth.GetAccessToken(SDKEnum.Provider.Google, "player-1", false));
    // Passing true asks for renewal, and the tests expect a new token for the same user.
    Ask("GetAccessToken player-1 renew", () => auth.GetAccessToken(SDKEnum.Provider.Google, "player-1", true));
    Ask("GetAccessToken player-2", () => auth.GetAccessToken(SDKEnum.Provider.Google, "player-2", false));
    // The returned code is handed straight to AuthLinkId, which joins a Facebook key to that user.
    string linkCode = Ask($"GetLinkIdCode user {firstUser}", () => auth.GetLinkIdCode(firstUser));
    Ask("AuthLinkId player-3 with that code", () => auth.AuthLinkId(linkCode, SDKEnum.Provider.Facebook, "player-3"));
    // No such code is stored, so the server answers 400 and the fail listener prints it.
    Ask("AuthLinkId with a wrong code", () => auth.AuthLinkId("wrong", SDKEnum.Provider.Facebook, "player-4"));
}
