/*
 * Keeps one UI object alive across scene loads, switches between its panels, shows question and
 * message dialogs, checks whether a level may be played, and loads scenes behind full-screen
 * faders. Awake keeps the first instance as the static singleton and destroys later copies. Start
 * hides every fader and panel, then opens the first screen. ShowPanelNow is the main path: it
 * closes the old panel, moves the main camera to the new panel's UIFrame pose in the main scene,
 * deactivates all panels and activates the new one. Dialogs, back links and scene loads all read
 * currentPanel as the screen to return to or hide.
 */
using UnityEngine;using System.Collections;using System.Collections.Generic;using System;using System.Reflection;public class UI:MonoBehaviour{public static UI instance;private static LevelInfo currentLevel;public UIQuestion quest;public UIMessage message;public UIPanel[]panels;public UIPanel initialPanel;private UIPanel currentPanel;public UIMenu menu;public UIPackages packages;public UIGame game;public UIInapp inapp;public UICustomize customize;public UIBikeCustomize bikeCustomize;public UIRate rate;public UIFacebookConnection facebookConnection;public UIScores scores;public UILevelScores levelScores;public UINotifications notifications;public UILevels levels;public UIPause pause;public UIDefaultControlChoice defaultControlChoice;public UIWidget[]faders;public Transform mainCameraPos;public UITeaser teaser;public UIPackageUnlock unlockPanel;public static LevelInfo CurrentLevel{get{if(currentLevel==null){currentLevel=ProductInfo.Instance.GetLevel(Application.loadedLevelName);}
// The level is resolved from the loaded scene name on first read. LoadMainMenu clears the cached
// value so the next read resolves it again.
return currentLevel;}
set{currentLevel=value;}}
public bool IsOnInitialScreen{get{return currentPanel==initialPanel;}}
/// <summary>
/// A duplicate UI, such as one that comes back when its scene reloads, is destroyed at once, so
/// TotalLaunches counts only the instance that survives.
/// </summary>
protected void Awake(){if(!instance){useGUILayout=false;instance=this;DontDestroyOnLoad(gameObject);GSApp.TotalLaunches++;}else{DestroyImmediate(gameObject);}}
private IEnumerator Start(){GSApp.LaunchCount++;foreach(UIWidget fader in faders){fader.color=Color.white;fader.gameObject.SetActive(false);}
foreach(UIPanel panel in panels){panel.gameObject.SetActive(false);}
// The Facebook panel wins when auto-connect is off and the invite count is a multiple of 5,
// including 0. Otherwise, on launch 4 or 10 a player who never rated sees the rate panel. For
// example, LaunchCount 4, HasEverRated false and an invite count of 3 lead to the rate panel.
if(!GSApp.FacebookAutoConnect&&GSApp.FacebookInviteCount%5==0){ShowPanel(facebookConnection);}else if(GSApp.LaunchCount==4||GSApp.LaunchCount==10){if(!GSApp.HasEverRated){ShowPanel(rate);}else{ShowPanel(initialPanel);}}else{ShowPanel(initialPanel);}
// Login starts a tenth of a second after the first panel is activated.
Screen.sleepTimeout=180;Screen.autorotateToLandscapeLeft=true;Screen.autorotateToLandscapeRight=true;Screen.autorotateToPortrait=false;Screen.autorotateToPortraitUpsideDown=false;yield return new WaitForSeconds(0.1f);if(GSApp.FacebookAutoConnect){Facebook.Login();}
Screen.fullScreen=true;}
/// <summary>
/// OnDisable removes the same two delegates, so enabling the object again does not subscribe them
/// twice.
/// </summary>
protected void OnEnable(){Messenger<GSRideController>.AddListener("ControllerStarted",controllerStart);Messenger<string>.AddListener("Hint",Hint);}
protected void OnDisable(){Messenger<GSRideController>.RemoveListener("ControllerStarted",controllerStart);Messenger<string>.RemoveListener("Hint",Hint);}
/// <summary>
/// Only landscape readings change the orientation. Portrait, face-up and unknown readings leave the
/// current one in place.
/// </summary>
protected void Update(){if(Application.loadedLevelName==ProductInfo.Instance.mainScene){if(Input.deviceOrientation==DeviceOrientation.LandscapeRight){Screen.orientation=ScreenOrientation.LandscapeRight;}else if(Input.deviceOrientation==DeviceOrientation.LandscapeLeft){Screen.orientation=ScreenOrientation.LandscapeLeft;}}
// Garbage is collected on frames 30, 60, 90 and so on.
if((Time.frameCount%30)==0){System.GC.Collect();}
if(Input.GetKeyDown(KeyCode.A)){LoadMainMenu();}}
private void OnApplicationQuit(){}
/// <summary>
/// While paused or unfocused the sleep timeout is 180 seconds, and when active it is 15.
/// OnApplicationFocus applies the same rule.
/// </summary>
protected void OnApplicationPause(bool pause){if(pause){Screen.sleepTimeout=180;}else{Screen.sleepTimeout=15;}}
protected void OnApplicationFocus(bool focus){if(focus){Screen.sleepTimeout=15;}else{Screen.sleepTimeout=180;}}
public void ShowPanel(GameObject obj){ShowPanel(obj.GetComponent<UIPanel>());}
public void ShowPanel(Component comp){ShowPanel(comp.GetComponent<UIPanel>());}
/// <summary>
/// The message overlays the current panel, which is hidden but kept as currentPanel so
/// HideMessagePanel can show it again; hiding stopped its coroutines, so a panel shown again gets
/// OnMessageClosed to restart its polling.
/// </summary>
public void ShowMessagePanel(UIMessage message){message.gameObject.SetActive(true);currentPanel.gameObject.SetActive(false);}
/// <summary>
/// The panel is shown again only if a message hid it, so a second call sends OnMessageClosed no
/// second time.
/// </summary>
public void HideMessagePanel(){if(!currentPanel.gameObject.activeSelf){currentPanel.gameObject.SetActive(true);currentPanel.SendMessage("OnMessageClosed",SendMessageOptions.DontRequireReceiver);}}
public void ShowPanel(UIPanel panel){ShowPanelNow(panel);}
/// <summary>
/// The old panel's camera rotator must be fetched before currentPanel is replaced, so its rotation
/// back to the initial pose can run first.
/// </summary>
public void ShowPanelNow(UIPanel panel){UICameraRotator prevCameraController=null;if(currentPanel){prevCameraController=currentPanel.GetComponent<UICameraRotator>();currentPanel.SendMessage("OnClose",SendMessageOptions.DontRequireReceiver);}
// The camera moves only for a panel with a UIFrame in the main scene. The four branches choose
// whether the old rotator first turns back and whether the new rotator's Initialize runs when the
// move ends.
currentPanel=panel;UIFrame uiFrame=currentPanel.GetComponent<UIFrame>();if(uiFrame&&Application.loadedLevelName==ProductInfo.Instance.mainScene){UICameraRotator nextCameraController=currentPanel.GetComponent<UICameraRotator>();if(prevCameraController){if(nextCameraController){StartCoroutine(moveCamera(uiFrame.cameraPos,uiFrame.duration,prevCameraController.C_RotateToInitial(),nextCameraController.Initialize));}else{StartCoroutine(moveCamera(uiFrame.cameraPos,uiFrame.duration,prevCameraController.C_RotateToInitial()));}}else{if(nextCameraController){StartCoroutine(moveCamera(uiFrame.cameraPos,uiFrame.duration,null,nextCameraController.Initialize));}else{StartCoroutine(moveCamera(uiFrame.cameraPos,uiFrame.duration));}}}
// Every listed panel is switched off, including the new one, which is then switched on again. A
// panel shown twice in a row therefore gets Activate again.
foreach(UIPanel panelCycle in panels){panelCycle.gameObject.SetActive(false);}
if(currentPanel){panel.gameObject.SetActive(true);panel.enabled=true;panel.SendMessage("Activate",SendMessageOptions.DontRequireReceiver);}}
private IEnumerator showPanel(UIPanel panel){float duration=0.3f;if(!panel){yield break;}
panel.gameObject.SetActive(true);panel.enabled=true;panel.SendMessage("Activate",SendMessageOptions.DontRequireReceiver);float start=0f;float end=1f;float startTime=Time.realtimeSinceStartup;float currentTime=Time.realtimeSinceStartup;while((currentTime-startTime)<duration){currentTime=Time.realtimeSinceStartup;float alpha=Mathf.Lerp(start,end,(currentTime-startTime)/duration);foreach(UIWidget widget in panel.GetComponentsInChildren<UIWidget>()){if(widget.gameObject.tag!="Hidden"){widget.alpha=alpha;}}
yield return 0;}
foreach(UIWidget widget in panel.widgets){if(widget.gameObject.tag!="Hidden"){widget.alpha=end;}}}
private IEnumerator hidePanel(UIPanel panel){float duration=0.3f;if(!panel){yield break;}
float start=1f;float end=0f;panel.gameObject.BroadcastMessage("StopAllCoroutines",SendMessageOptions.DontRequireReceiver);panel.enabled=false;float startTime=Time.realtimeSinceStartup;float currentTime=Time.realtimeSinceStartup;while((currentTime-startTime)<duration){currentTime=Time.realtimeSinceStartup;float alpha=Mathf.Lerp(start,end,(currentTime-startTime)/duration);foreach(UIWidget widget in panel.GetComponentsInChildren<UIWidget>()){if(widget.gameObject.tag!="Hidden"){widget.alpha=alpha;}}
yield return 0;}
foreach(UIWidget widget in panel.widgets){if(widget.gameObject.tag!="Hidden"){widget.alpha=end;}}
panel.gameObject.SetActive(false);}
/// <summary>
/// The move waits for the previous transition to finish, then interpolates from the pose the camera
/// has at that moment.
/// </summary>
private IEnumerator moveCamera(Transform target,float duration,IEnumerator prevTransition=null,Action callback=null){if(prevTransition!=null){yield return StartCoroutine(prevTransition);}
// The fraction is elapsed time over duration. With a 0.5 s duration and 0.02 s frames, the loop
// runs about 25 times. Camera.main is fetched again each frame.
float time=0f;Transform cameraTrans=Camera.main.transform;Vector3 startPosition=cameraTrans.position;Quaternion startRotation=cameraTrans.rotation;while(time<duration){cameraTrans=Camera.main.transform;cameraTrans.position=Vector3.Lerp(startPosition,target.position,time/duration);cameraTrans.rotation=Quaternion.Lerp(startRotation,target.rotation,time/duration);time+=Time.deltaTime;yield return new WaitForEndOfFrame();}
// The camera is snapped exactly onto the target because the loop stops short of fraction 1.
cameraTrans=Camera.main.transform;cameraTrans.position=target.position;cameraTrans.rotation=target.rotation;if(callback!=null){callback();}
// This checks the panel that is current when the move ends, which may differ from the panel that
// started it.
if(currentPanel.GetComponent<UIMenu>()!=null){AdMob.ShowFullscreenBanner();}}
/// <summary>
/// The handler runs only on agreement, and a refusal does nothing.
/// </summary>
public void Quest(string title,string text,Action handler,bool dontCloseOnAgree=false){Quest(title,text,(bool res)=>{if(res&&handler!=null){handler();}},dontCloseOnAgree);}
/// <summary>
/// prev stores the panel that was open before ShowPanel replaces currentPanel.
/// </summary>
public void Quest(string title,string text,Action<bool>handler,bool dontCloseOnAgree=false){quest.text.text=text;quest.title.text=title;quest.prev=currentPanel;quest.handler=handler;quest.dontCloseOnAgree=dontCloseOnAgree;ShowPanel(quest.GetComponent<UIPanel>());}
/// <summary>
/// currentPanel stays unchanged. ShowMessagePanel only hides it, so HideMessagePanel can bring it
/// back.
/// </summary>
public void Message(string title,string text,Action handler){message.text.text=text;message.title.text=title;message.prev=currentPanel;message.handler=handler;ShowMessagePanel(message);}
public void Hint(string message){}
private void controllerStart(GSRideController controller){ShowPanelNow(game.GetComponent<UIPanel>());}
public void LoadMainMenu(){currentLevel=null;StartCoroutine(loadScene(ProductInfo.Instance.mainScene));}
/// <summary>
/// StopAllCoroutines cancels a camera move or a scene load that is still running before the new
/// load starts. A null level falls back to the main menu. Collection runs in both cases.
/// </summary>
public void LoadLevel(LevelInfo info){if(info!=null){currentLevel=info;StopAllCoroutines();StartCoroutine(loadScene(currentLevel.scene));}else{LoadMainMenu();}
System.GC.Collect();}
private void setFaderColor(Color start,Color target,bool hideAfter){foreach(UIWidget fader in faders){fader.color=start;fader.gameObject.SetActive(true);}
foreach(UIWidget fader in faders){fader.color=target;if(hideAfter){fader.gameObject.SetActive(false);}}}
/// <summary>
/// Two frame ends pass after the faders turn on, so they are drawn before the load starts. In the
/// main scene the menu is shown before the callback runs, so a callback that opens a panel replaces
/// the menu.
/// </summary>
private IEnumerator loadScene(string sceneName,Action callback=null){AdMob.HideBanner();currentPanel.gameObject.SetActive(false);fadeOut(callback);yield return new WaitForEndOfFrame();yield return new WaitForEndOfFrame();AsyncOperation loading=Application.LoadLevelAsync(sceneName);yield return loading;fadeIn(callback);if(sceneName==ProductInfo.Instance.mainScene){Transform cam=Camera.main.transform;cam.position=mainCameraPos.position;cam.rotation=mainCameraPos.rotation;ShowPanel(menu);}
if(callback!=null){callback();}}
private void fadeOut(Action callback){foreach(UIWidget fader in faders){fader.color=Color.white;fader.gameObject.SetActive(true);}}
private void fadeIn(Action callback){foreach(UIWidget fader in faders){fader.color=Color.white;fader.gameObject.SetActive(false);}}
/// <summary>
/// The static restart flag is set before the same level loads again.
/// </summary>
public void ReloadLevel(){GSRideController.restart=true;LoadLevel(currentLevel);}
/// <summary>
/// The next level is the one at index+1 in the same package. After the package's last level, the
/// main menu loads. A null level does nothing.
/// </summary>
public void CheckNextLevel(LevelInfo current){if(current!=null){PackageInfo package=current.package;int myIdx=current.index+1;if(package.levels.Length>myIdx){CheckLevel(package.levels[myIdx]);}else{LoadMainMenu();}}}
/// <summary>
/// The default handler opens the score panel for the checked level.
/// </summary>
public void CheckLevel(LevelInfo info){CheckLevel(info,()=>{levelScores.level=info;instance.ShowPanel(levelScores);});}
/// <summary>
/// Checks run in order: not bought opens the package unlock, playable runs the handler, and an
/// unpassed level is gated by its unlock condition until it is met, then by coins, then by a paid unlock. A passed
/// level that cannot be played does nothing.
/// </summary>
public void CheckLevel(LevelInfo level,Action handler){if(!level.IsBought){unlockPanel.package=level.package;unlockPanel.back=currentPanel.gameObject;ShowPanel(unlockPanel);}else if(level.CanPlay){if(handler!=null){handler();}}else if(!level.Passed){int unlockPrice=level.GetUnlockPrice();if(!level.UnlockCondition.IsUnlocked){instance.Message(Localizator.Get(LocalizatorStrings.Locked),level .UnlockCondition.GetDescription(),null);}else if(GSApp.Moneys<unlockPrice){instance.Quest(Localizator.Get(LocalizatorStrings.GetMoreCoins),string.Format(Localizator.Get(LocalizatorStrings.UnlockMoreCoinsRequest) ,unlockPrice),(res2)=>{if(res2){instance.GetMoreCoins();}});}else{instance.Quest(Localizator.Get(LocalizatorStrings.Unlock),string.Format(Localizator.Get(LocalizatorStrings.UnlockLevel),unlockPrice),(res)=>{if(res){LevelInfo.Unlock(level);GSApp.Buy(unlockPrice);if(handler!=null&&level.CanPlay){handler();}}});}}}
/// <summary>
/// back is set before the switch, so the coin shop returns to the panel that was open.
/// </summary>
public void GetMoreCoins(){inapp.back=currentPanel.gameObject;instance.ShowPanel(inapp);}
/// <summary>
/// Outside the main scene, customization opens only after the scene load completes, but back is set
/// right away.
/// </summary>
public void ShowCustomization(){if(Application.loadedLevelName!=ProductInfo.Instance.mainScene){StartCoroutine(loadScene(ProductInfo.Instance.mainScene,()=>{instance.ShowPanel(customize);}));}else{instance.ShowPanel(customize);}
customize.back=initialPanel.gameObject;}
public void ShowBikeCustomization(){if(Application.loadedLevelName!=ProductInfo.Instance.mainScene){StartCoroutine(loadScene(ProductInfo.Instance.mainScene,()=>{instance.ShowPanel(bikeCustomize);}));}else{instance.ShowPanel(bikeCustomize);}
bikeCustomize.back=initialPanel.gameObject;}
/// <summary>
/// Outside the main scene, the level list opens after the main scene reloads, on top of the menu it
/// shows.
/// </summary>
public void BackFromLevelScores(){if(Application.loadedLevelName!=ProductInfo.Instance.mainScene){StartCoroutine(loadScene(ProductInfo.Instance.mainScene,()=>{instance.ShowPanel(levels);}));}else{instance.ShowPanel(levels);}}
public void ShowScores(){scores.back=currentPanel.gameObject;instance.ShowPanel(scores);}
public void ShowNotifications(){notifications.Back=currentPanel.gameObject;instance.ShowPanel(notifications);}
/// <summary>
/// Players who have not yet chosen a control scheme see that choice before the packages.
/// </summary>
public void ShowPackages(){if(GSApp.HasDefaultControlChoised){instance.ShowPanel(packages);}else{instance.ShowPanel(defaultControlChoice);}}
/// <summary>
/// The rated flag is set before the store page opens.
/// </summary>
public void RateNow(){GSApp.HasEverRated=true;string FILANG=ProductInfo.Instance.GetFullVersionUrl();Application.OpenURL(FILANG);}
public void SubscribeYoutube(){GSApp.HasEverSubscribedYoutube=true;Application.OpenURL("http://www.youtube.com/ExampleStudioChannel");}
/// <summary>
/// The warning has an empty title, and callback runs when the message is handled.
/// </summary>
public void ShowInternetWarning(Action callback){Message(string.Empty,Localizator.Get(LocalizatorStrings.NoInternet),callback);}}
