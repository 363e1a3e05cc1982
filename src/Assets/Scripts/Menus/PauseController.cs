/*
 * Swaps the pause screen for an info screen and back, and resets the info screen's draggable panel
 * each time it opens.
 */
using UnityEngine;

public class PauseController : MonoBehaviour
{
  public GameObject infoScreen;
  public GameObject pauseScreen;

  void OnInfoOpen()
  {
    infoScreen.SetActive(true);
    infoScreen.GetComponentInChildren<UIDraggablePanel>().ResetPosition();
    pauseScreen.SetActive(false);
  }

  void OnInfoClose()
  {
    pauseScreen.SetActive(true);
    infoScreen.SetActive(false);
  }

  void OnEnable()
  {
  }
}
