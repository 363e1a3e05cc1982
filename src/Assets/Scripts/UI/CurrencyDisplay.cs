/*
 * Shows two currency counts, rc and lm, read from CachedGameplayVars, and animates changes to
 * them. addRC and addLM raise a target value, hide the count and icon, scale in an overlay showing
 * the signed change, then start a coroutine that after DELAY seconds shrinks the overlay and shows
 * the new total. Each displayed and target pair is reset from the saved values in Awake, OnEnable
 * and the update methods, while OnDisable applies the end state of any pending animation. Two
 * debug flags, checked in Update, trigger a change of 5.
 */
using UnityEngine;
using System.Collections;

public class CurrencyDisplay : MonoBehaviour {
  public int MyID;

  /// <summary>
  /// Displayed is the value on the label; target also includes changes still animating.
  /// </summary>
  float lmDisplayed;
  float rcDisplayed;
  float lmTarget;
  float rcTarget;
  float lmCounter;
  float rcCounter;

  public UILabel rcLabel;
  public UILabel lmLabel;
  
  public UISprite rcIcon;
  public UISprite lmIcon;
  public GameObject rcUpdateOverlay;
  public GameObject lmUpdateOverlay;

  public UILabel rcUpdateLabel;
  public UILabel lmUpdateLabel;

  /// <summary>
  /// Seconds for the overlay to scale in, stay shown, and scale out.
  /// </summary>
  private float IN = 0.1f;
  private float DELAY = 0.5f;
  private float OUT = 0.1f;

  /// <summary>
  /// Overlay scales taken from the scene in Awake before they are zeroed; addRC and addLM tween
  /// back to these.
  /// </summary>
  private Vector3 startingScaleRC;
  private Vector3 startingScaleLM;

  void Awake() {
    lmDisplayed = lmTarget = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.LivingMetal;
    rcDisplayed = rcTarget = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.RationCards;
    
    lmLabel.text = ((int)lmDisplayed).ToString("N0");
    rcLabel.text = ((int)rcDisplayed).ToString("N0");

    startingScaleRC = rcUpdateOverlay.gameObject.transform.localScale;
    startingScaleLM = lmUpdateOverlay.gameObject.transform.localScale;

    rcUpdateOverlay.gameObject.transform.localScale = Vector3.zero;
    lmUpdateOverlay.gameObject.transform.localScale = Vector3.zero;
  }

  void OnDisable() {
    // Applies the end state the coroutines would reach, so a change still animating isn't left
    // half-shown.
    TweenScale.Begin(rcUpdateOverlay, 0.01f, Vector3.zero);
    rcDisplayed = rcTarget;
    rcLabel.text = ((int)rcDisplayed).ToString("N0");
    rcLabel.gameObject.SetActive(true);
    rcIcon.gameObject.SetActive(true);    

    TweenScale.Begin(lmUpdateOverlay, 0.01f, Vector3.zero);
    lmDisplayed = lmTarget;
    lmLabel.text = ((int)lmDisplayed).ToString("N0");
    lmLabel.gameObject.SetActive(true);
    lmIcon.gameObject.SetActive(true);    
  }

  void OnEnable() {
    // Reloads from saved values on each enable, dropping any difference not yet animated.
    lmDisplayed = lmTarget = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.LivingMetal;
    rcDisplayed = rcTarget = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.RationCards;

    rcLabel.text = ((int)rcDisplayed).ToString("N0");
    lmLabel.text = ((int)lmDisplayed).ToString("N0");
    
    
  }
  
  public void updateRC() {
    rcDisplayed = rcTarget = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.RationCards;
    rcLabel.text = ((int)rcDisplayed).ToString("N0");
  }
  public void updateLM() {
    lmDisplayed = lmTarget = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.LivingMetal;
    lmLabel.text = ((int)lmDisplayed).ToString("N0");
  }

  /// <summary>
  /// Animates only the gap between the saved amount and the current target; e.g. target 100 and
  /// saved 130 give addRC(30) and "+30".
  /// </summary>
  public void addDifferencRC() {
    addRC(MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.RationCards - (int)rcTarget);
  }

  public void addDifferencLM() {
    addLM(MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars.LivingMetal - (int)lmTarget);
  }
  public void addRC(int amountToAdd) {

    // A zero change shows no overlay.
    if(amountToAdd == 0) { return; }

    rcTarget += amountToAdd;

    rcLabel.gameObject.SetActive(false);
    rcIcon.gameObject.SetActive(false);


    if(amountToAdd > 0) {
      // Negative amounts already carry a minus sign from ToString, so only positive ones get "+".
      rcUpdateLabel.text = "+" + amountToAdd.ToString();
    } else {
      rcUpdateLabel.text = amountToAdd.ToString();
    }

    TweenScale.Begin(rcUpdateOverlay, IN, startingScaleRC);
    
    // Restarting the coroutine by name resets the DELAY wait on each call; e.g. addRC(5) twice
    // shows "+5" both times, and once calls stop the label rises by 10.
    StopCoroutine("addRCRoutine");
    StartCoroutine("addRCRoutine");
    
  }

  IEnumerator addRCRoutine() {
    yield return new WaitForSeconds(DELAY);
    
    TweenScale.Begin(rcUpdateOverlay, OUT, Vector3.zero);

    // The target includes every change since the label last updated.
    rcDisplayed = rcTarget;
    rcLabel.text = ((int)rcDisplayed).ToString("N0");

    rcLabel.gameObject.SetActive(true);
    rcIcon.gameObject.SetActive(true);
  }

  public void addLM(int amountToAdd) {

    if(amountToAdd == 0) { return; }

    lmTarget += amountToAdd;

    lmLabel.gameObject.SetActive(false);
    lmIcon.gameObject.SetActive(false);

    if(amountToAdd > 0) {
      lmUpdateLabel.text = "+" + amountToAdd.ToString();
    } else {
      lmUpdateLabel.text = amountToAdd.ToString();
    }

    TweenScale.Begin(lmUpdateOverlay, IN, startingScaleLM);
    
    StopCoroutine("addLMRoutine");
    StartCoroutine("addLMRoutine");

  }

  IEnumerator addLMRoutine() {
    yield return new WaitForSeconds(DELAY);

    TweenScale.Begin(lmUpdateOverlay, OUT, Vector3.zero);
    
    lmDisplayed = lmTarget;
    lmLabel.text = ((int)lmDisplayed).ToString("N0");

    lmLabel.gameObject.SetActive(true);
    lmIcon.gameObject.SetActive(true);
  }

  // Debug Methods

  public bool DEBUG_RC = false;
  public bool DEBUG_LM = false;

  void Update() {
    // The flag is cleared at once, so each time it is set triggers one change.
    if(DEBUG_RC) {
      addRC(5);
      DEBUG_RC = false;
    }

    if(DEBUG_LM) {
      addLM(5);
      DEBUG_LM = false;
    }
  }
  
}
