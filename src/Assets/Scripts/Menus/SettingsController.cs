/*
 * Drives the settings menu. At Awake it reads the cached gameplay vars and sets the toggle and
 * control-scheme sprites from them. Its button message handlers flip a setting, log an analytics
 * event and save. OnEnable refreshes the debug labels and toggle sprites each time the panel is
 * shown. controlSchemes is indexed by inputConfig (0 tilt, 1 tap, 2 swipe), so it needs at least
 * three entries. The debug handlers grant currency or a level, flip debug flags, or wipe all data
 * and reload the Load scene.
 */
using UnityEngine;

public class SettingsController : MonoBehaviour
{
  public GameObject origin;
  public GameObject offer;
  public GameObject leaderboard;

  public GameObject infoPanel;
  public GameObject settingsPanel;

  public int controlScheme = 0;
  //Sprites for customized Buttons

  public UISprite[] controlSchemes;
  public UISprite spriteSound;
  public UISprite spriteTutorial;

  public int choice = 0;
  
  public UILabel btnDebugInfoLabel;

  public UILabel btnTrackingLabel;

  [SerializeField]
  private UILabel swrveIdLabel;

  private PersistentGameVars pVars;

  public MenuController menuController;

  public GameObject qualitySettingsContainer;

  private static int nativeWidth = -1;
  
  void Awake(){
    // The field is static, so only the first instance records the screen width; later instances
    // keep that value.
    if(nativeWidth == -1) {
      //We only ever need to do this once
      nativeWidth = Screen.width;
    }
    // pVars must be set before the two Load calls below and before OnEnable, which Unity runs
    // after Awake.
    pVars = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars;
    
    LoadSettingControls();
    LoadSettingOther();

    MonoSingleton<AnalyticsManager>.Instance.LogOnboardingEvent("SelectControlScreen");
  }

  //Disable all the other options, only show this one
  void ChangeFocus(GameObject feature){
    for (int i=0; i<transform.childCount; i++){
      transform.GetChild(i).gameObject.SetActive(false);
    }
    feature.SetActive(true);
  }
  
  
  void OnEnable(){
    if(qualitySettingsContainer != null) {
      qualitySettingsContainer.SetActive(pVars.DebugMenu);
    }
    
    if(btnDebugInfoLabel != null) {
      btnDebugInfoLabel.text = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.DebugMenu ? "DEBUG ON" : "DEBUG OFF";
      swrveIdLabel.text = "SwrveUserId: " + MonoSingleton<AnalyticsManager>.Instance.UserSwrveId;
    }
    
    if(btnTrackingLabel) {
      btnTrackingLabel.text = "TRAC DEBUG : " + MonoSingleton<AnalyticsManager>.Instance.ShouldSendEventsToDebug;
    }
    
    
    // Re-reads the sound and tutorial flags so the sprites match pVars whenever the panel is
    // shown.
    LoadSettingOther();
  }
  
  /// <summary>
  /// Receives the SetOrigin message that MenuUtility.NewChild sends, then stores and hides the
  /// creator.
  /// </summary>
  void SetOrigin(GameObject creator){
    origin = creator;
    origin.SetActive(false);
  }
  void LoadSettingOther(){
    /// Reset the sprites
    if (pVars.sound) {
      spriteSound.spriteName = "toggle_on";
    } else {
      spriteSound.spriteName = "toggle_off";
    }
    
    // The tutorial sprite may be unassigned, so it is updated only when present.
    if(spriteTutorial) {
      if (pVars.tutorials){
        spriteTutorial.spriteName = "toggle_on";
      } else {
        spriteTutorial.spriteName = "toggle_off";
      }
    }
  }
  void LoadSettingControls(){
    string strSelected = "b_ctrl_tilt2";
    /// Reset the sprites
    ResetControlImages();
    // The selected scheme's sprite is its base name plus "2". For example, inputConfig 1 turns
    // controlSchemes[1] into b_ctrl_tap2, while the other entries keep the plain names that
    // ResetControlImages gave them.
    switch (pVars.inputConfig) {
      case 2:
        strSelected = "b_ctrl_swipe2";
        break;
      case 1:
        strSelected = "b_ctrl_tap2";
        break;
      case 0:
        strSelected = "b_ctrl_tilt2";
        break;
    }
    
    /// Now change the sprite matching the config
    controlSchemes[pVars.inputConfig].spriteName = strSelected;
  }
  
  void OnButtonMenu() {
    menuController.OnButtonMenu();
  }
  
  void OnButtonLeaderboards(){
    Debug.Log("SHOW LEADERBOARD");
  }
  
  /// <summary>
  /// Sound is switched both by setting AudioListener volume and by pausing it, and then the flag is
  /// saved.
  /// </summary>
  void OnButtonSound(GameObject me){
    pVars.sound = !pVars.sound;
    string selection = pVars.sound ? "On" : "Off";
    MonoSingleton<AnalyticsManager>.Instance.LogNamedEvent("PlayerPreferences.SoundToggled", "newSetting", selection);
    Toggler(me.GetComponent<UISprite>(), pVars.sound, "toggle_on", "toggle_off");
    if(pVars.sound)
      {
      AudioListener.volume = 1.0f;
      AudioListener.pause = false;
      }
    else
      {
      AudioListener.volume = 0.0f;
      AudioListener.pause = true;
      }
    
    pVars.Save();
  }
  
  void OnButtonTutorials(GameObject me){
    pVars.tutorials = !pVars.tutorials;
    Toggler(me.GetComponent<UISprite>(), pVars.tutorials, "toggle_on", "toggle_off");
    string selection = pVars.tutorials ? "On" : "Off";
    MonoSingleton<AnalyticsManager>.Instance.LogNamedEvent("PlayerPreferences.TutorialToggle", "newSetting", selection);
    pVars.Save();
  }
  
  /// Utility function that checks for a boolean value and applies one of two sprite names
  void Toggler(UISprite imgButton, bool tfValue, string trueImage, string falseImage){
    if(tfValue){
      imgButton.spriteName = trueImage;
    } else { 
      imgButton.spriteName = falseImage;
    }
  }
  
  /// <summary>
  /// ResetControlImages runs first so that only one scheme stays highlighted. The button's name
  /// picks inputConfig and, with "2" added, the highlighted sprite: b_ctrl_swipe gives inputConfig
  /// 2 and sprite b_ctrl_swipe2.
  /// </summary>
  void OnButtonControls(GameObject me){
    ResetControlImages();

    switch (me.name) {
      case "b_ctrl_swipe":
        pVars.inputConfig = 2;
        break;
      case "b_ctrl_tap":
        pVars.inputConfig = 1;
        break;
      case "b_ctrl_tilt":
        pVars.inputConfig = 0;
        break;
    }
    
   
    // Analytics label: 0 is Tilt, 1 is Tap, and any other value is Swipe.
    string selection = pVars.inputConfig == 0 ? "Tilt" : pVars.inputConfig == 1 ? "Tap" : "Swipe";
    MonoSingleton<AnalyticsManager>.Instance.LogNamedEvent("PlayerPreferences.InputConfigToggle", "newSetting", selection);
    controlSchemes[pVars.inputConfig].spriteName = me.name + "2";
    
    pVars.Save();
  }
  
  void ResetControlImages(){
    controlSchemes[2].spriteName = "b_ctrl_swipe";
    controlSchemes[1].spriteName = "b_ctrl_tap";
    controlSchemes[0].spriteName = "b_ctrl_tilt";
  }
  
  /// <summary>
  /// This parameterless overload only sets tilt; it neither repaints sprites nor saves.
  /// </summary>
  void OnButtonControls(){
    pVars.inputConfig = 0;
  }
  
  /// <summary>
  /// Shows the info panel with its draggable panel reset and hides the settings panel; OnInfoClose
  /// reverses this.
  /// </summary>
  void OnInfoOpen() {
    MonoSingleton<AnalyticsManager>.Instance.LogNamedEvent("PlayerPreferences.InfoOpen", "openedFrom", "settingsScreen");
    Debug.Log("SHOW OPEN");
    
    infoPanel.SetActive(true);
    infoPanel.GetComponentInChildren<UIDraggablePanel>().ResetPosition();
    settingsPanel.SetActive(false);
  }
  
  void OnInfoClose() {
    Debug.Log("SHOW CLOSE");
    settingsPanel.SetActive(true);
    infoPanel.SetActive(false);
  }
  
  /// <summary>
  /// Picks the quality level from the button's name; any other name does nothing.
  /// </summary>
  void OnChangeGameQuality(GameObject go) {
    switch(go.name) {
    case "quality_low":
      GameQualitySettings.ChangeGameQuality(GameQuality.LOW);
      break;
    case "quality_med":
      GameQualitySettings.ChangeGameQuality(GameQuality.MED);
      break;
    case "quality_high":
      GameQualitySettings.ChangeGameQuality(GameQuality.HIGH);
      break;
    default:
      break;
    }
  }
  
  void ClearAchievements() {
    Debug.Log("WRONG PLATFORM");
  }
  
  /// <summary>
  /// Debug grants add fixed amounts (5 living metal, 500 ration cards, one player level) and save
  /// at once.
  /// </summary>
  void GrantLivingMetal() {
    pVars.LivingMetal += 5;
    pVars.Save();
  }
  void GrantRationCards() {
    pVars.RationCards += 500;
    pVars.Save();
  }
  void GrantPlayerLevel() {
    pVars.playerLevel += 1;
    pVars.Save();
  }
  
  void OnEnableDebugInfo() {
    // Flips the debug flag without saving. The quality container follows the flag only on the next
    // OnEnable.
    MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.DebugMenu = !MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.DebugMenu;
    btnDebugInfoLabel.text = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.DebugMenu ? "DEBUG ON" : "DEBUG OFF";
  }
  
  void OnTrackDebug() {
    MonoSingleton<AnalyticsManager>.Instance.ToggleEventsToDebug();
    btnTrackingLabel.text = "TRAC DEBUG : " + MonoSingleton<AnalyticsManager>.Instance.ShouldSendEventsToDebug;
  }
  
  /// <summary>
  /// Resets all data through ResourceLoader, frees unused assets, then reloads the Load scene.
  /// </summary>
  void OnButtonReset() {
    MonoSingleton<ResourceLoader>.Instance.ResetAll();
    Resources.UnloadUnusedAssets();
    Application.LoadLevel("Load");
  }
}
