/*
 * Debug harness that sets up a game level and offers an on-screen menu for god mode, restart and
 * revive. Awake picks up shared state from ResourceLoader and subscribes to two static
 * ClusterController events, Start finds and enables the level and cluster controller, then the
 * events drive the sequence: packages loaded leads to SetupLevel, and sequences built leads to
 * setting up the level requirements and starting play.
 */
using UnityEngine;
using System.Collections;

public class DebugLevel : MonoBehaviour
{
    public bool clearData;

    private AbstractGameLevel _level;
    private ClusterController _clustercontroller;

    public PersistentGameVars persistantGameVars;
    public TransientGameVars transientVars;
    public bool showDebug = false;

    void Awake()
    {
        Application.targetFrameRate = 60;

        transientVars = ResourceLoader.Instance.TransientData;
        persistantGameVars = ResourceLoader.Instance.CachedGameplayVars;

        // The handlers use _level and _clustercontroller, which are only assigned in Start, so the
        // events are assumed not to fire before Start has run.
        ClusterController.OnInitalPackagesLoaded += OnInitalPackagesLoaded;
        ClusterController.StartingSequencesBuilt += StartActualGameplay;
    }

    void StartGame()
    {
        transientVars.playerControllerScript.gameObject.SetActive(false);
        _clustercontroller.RestartLevel();
    }

    void OnInitalPackagesLoaded()
    {
        _clustercontroller.SetupLevel();
    }

    void StartActualGameplay()
    {
        // Requirements are set up before WaitAndStartGame so the level starts with them in place.
        _level.SetupLevelRequirements();
        _level.WaitAndStartGame();
    }

    void Start()
    {
        _level = FindObjectOfType(typeof(AbstractGameLevel)) as AbstractGameLevel;
        _level.enabled = true;

        _clustercontroller = FindObjectOfType(typeof(ClusterController)) as ClusterController;
        _clustercontroller.enabled = true;
    }

    IEnumerator rawr()
    {
        yield return new WaitForSeconds(3);

        transientVars.godMode = true;
        transientVars.playerControllerScript.lockGroundPosition = true;
        _clustercontroller.playerTransform = transientVars.playerControllerScript.transform;
        _clustercontroller.RestartLevel();
    }

    void RevivePlayer()
    {
        if (ResourceLoader.Instance.TransientData.playerControllerScript.isDead)
        {
           _level.RevivePlayer(null);
        }
    }

    void KillPlayer()
    {
        if (!ResourceLoader.Instance.TransientData.playerControllerScript.isDead)
        {
            ResourceLoader.Instance.TransientData.playerControllerScript.GetComponent<PlayerDamage>().Kill(DamageTypes.LANDMINE);
        }
    }

    void LateUpdate()
    {
        // Reapplied every frame so the ground lock always follows godMode, including after the
        // player object is replaced.
        if (transientVars.playerControllerScript != null)
            transientVars.playerControllerScript.lockGroundPosition = transientVars.godMode;
    }

    private void ToggleCameraEffects()
    {
        LoadingOverlay.Instance.FadeOut();
    }

    void OnDestroy()
    {
        // The events are static, so without this they would keep calling into this destroyed
        // component.
        ClusterController.OnInitalPackagesLoaded -= OnInitalPackagesLoaded;
        ClusterController.StartingSequencesBuilt -= StartActualGameplay;
    }

    void OnGUI()
    {
        // More than three fingers at once turns the menu on; nothing shown here turns it off
        // again.
        if (Input.touchCount > 3)
        {
            showDebug = true;
        }

        if (!showDebug)
            return;

        // Buttons are 80 pixels tall and stacked 90 pixels apart down the left edge, starting at y
        // = 10.
        int width = 150;
        int ypos = 10;

        string godtext = transientVars.godMode == false ? "off" : "on";
        if (GUI.Button(new Rect(10, ypos, width, 80), "Godmode: " + godtext))
        {
            transientVars.godMode = !transientVars.godMode;
            // Set here as well as in LateUpdate so the change takes effect at once.
            transientVars.playerControllerScript.lockGroundPosition = transientVars.godMode;
        }

        ypos += 90;
        if (GUI.Button(new Rect(10, ypos, width, 80), "Restart Level"))
        {
            StartGame();
        }

        ypos += 90;
        if (GUI.Button(new Rect(10, ypos, 300, 80), "Revive Player: "))
        {
            RevivePlayer();
        }

        ypos += 90;
        if (GUI.Button(new Rect(10, ypos, 300, 80), "Camera Effects" + Application.platform))
        {
            ToggleCameraEffects();
        }
    }
}
