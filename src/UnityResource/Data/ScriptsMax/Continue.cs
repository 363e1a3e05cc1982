/// <summary>
/// Runs the death "continue" screen as a countdown. Each enable resets the counter and restarts a
/// one-second Tick, and ReviveOptions compares saved Living Metal with the first powerup's
/// continueCost to set the labels. That check puts either the cost or "Store" on the button. If the
/// countdown runs out, the stage-end screen opens and this object is destroyed. The button handler
/// reads the label to choose between paying to revive and opening the store. While the object
/// lives, a ResourceLoader event keeps items current.
/// </summary>
public class Continue : UnityEngine.MonoBehaviour
{
	public int countDownFrom = 5;
	private int continueCounter = 5;
	public UILabel continueHeader;
	public UILabel continueDescription;
	public UILabel counterLabel;
	public UILabel buttonLabel;
	public UnityEngine.GameObject stageEnd;
	
	private int livingMetal;	//THIS IS THE TOTAL COUNTED VALUE NOT SIMPLY/NECESSARILY A ONE OF ONE CURRENCY
	public GameItems items;
	private int reviveCost;
	public UnityEngine.GameObject store;
	
	private PersistentGameVars pVars;
	
	void Awake ()
	{
	    pVars = MonoSingleton<ResourceLoader>.Instance.CachedGameplayVars;
	    continueCounter = countDownFrom;
        
        //Set Items
        items = MonoSingleton<ResourceLoader>.Instance.CachedGameItems;
		ReviveOptions();
        InvokeRepeating("Tick", 1, 1);
        counterLabel.text = continueCounter.ToString();
        ResourceLoader.GameItemsUpdatedEvent += HandleGameItemsUpdatedEvent;
	}
	
	void OnEnable ()
	{	
	    // Cancelling first keeps only one repeating Tick running, because Awake already started
	    // one on first activation and Unity calls OnEnable right after Awake.
	    CancelInvoke("Tick");
	    continueCounter = countDownFrom;
		ReviveOptions();
        InvokeRepeating("Tick", 1, 1);
        counterLabel.text = continueCounter.ToString();       
    }
	
	void Tick ()
	{
		// With countDownFrom 5 the label shows 5, then 4, 3, 2 and 1 after each second, and the
		// next tick ends the screen, about five seconds after enabling. The label never shows 0.
		if(continueCounter > 1)
		{
    		continueCounter--;
		}
		else
		{
			CancelInvoke("Tick");
			OnButtonDeadEnd();
		}
		counterLabel.text = continueCounter.ToString();
	}

	private void OnButtonDeadContinue ()
	{	
	
		// The mode is read back from the label that ReviveOptions set. With a reviveCost of 50 the
		// label is "50" and this branch pays.
		if (buttonLabel.text == reviveCost + System.String.Empty)
		{
			int currentpVarsLM = pVars.LivingMetal;
			// The cost is taken from the saved Living Metal and persisted with Save before the
			// revive is sent.
			currentpVarsLM = currentpVarsLM - reviveCost;
			UnityEngine.Debug.Log("Now you have " + currentpVarsLM + " [LM]");
			pVars.LivingMetal = currentpVarsLM;
			pVars.Save();
			
			//Clean up and go back into game
			CancelInvoke("Tick");
			continueCounter = countDownFrom;
			GoToSleep();

			//Revive Character in Game
			object paramArray = new object();
			// The revive notification carries an empty object as its parameter.
			GameState.NotifyRevivePlayer(paramArray);
		}
		else if (buttonLabel.text == "Store")
		{
			CancelInvoke("Tick");
			continueCounter = countDownFrom;
			GoToSleep();
			ContinueToStore();		
		}
	}
	
	private void OnButtonDeadEnd ()
	{
		CancelInvoke("Tick");
		UnityEngine.Debug.Log("Opening stage complete screen.");
		stageEnd.SetActive(true);
		stageEnd.SendMessage("StageEndGo");
		// Destroying the object triggers OnDestroy, which removes the items event handler.
		UnityEngine.Object.Destroy(gameObject);
	}
	
	private void ContinueToStore ()
	{
		CancelInvoke("Tick");
		continueCounter = countDownFrom;		
		UnityEngine.Debug.Log("Opening the store screen.");
		// The store is created as a child under this object's parent before this screen is hidden.
		MenuUtility.NewChild(store, gameObject, transform.parent);
		GoToSleep();
	}
	
	private void GoToSleep ()
	{
		// OnEnable sets the counter back to countDownFrom when the screen reopens, so this value
		// is overwritten then.
		continueCounter = 5;
		gameObject.SetActive(false);
	}
	
	private void ReviveOptions ()
	{	
		livingMetal = pVars.LivingMetal;
		// The revive cost always comes from the first entry of the powerups list.
		reviveCost = items.powerups[0].continueCost;
		
		if (livingMetal >= reviveCost)
		{
			//Let the player revive
    		continueHeader.text = "Continue?";
    		continueDescription.text = "Use " + reviveCost + " of your " + livingMetal + " Living Metal \nto buy a Medkit and keep playing!";
    		buttonLabel.text = reviveCost + System.String.Empty;//this is jst for the right hand formatting in the button
    		
    		
		}

		// This test is the exact opposite of the one above, so exactly one label set is applied.
		if (livingMetal < reviveCost)
		{
			//Send them to the store
    		continueHeader.text = "Not enough Victisite!";
    		continueDescription.text = "You have " + livingMetal + " and need " + reviveCost + " to continue. \nVisit the store to buy some?";
    		buttonLabel.text = "Store";
		}
	}
	
    private void HandleGameItemsUpdatedEvent(GameItems updatedGameItems)
    {
        // Only the reference changes here. The labels keep the old cost until ReviveOptions runs
        // again on the next enable.
        items = updatedGameItems;
    }

    void OnDestroy()
    {
        ResourceLoader.GameItemsUpdatedEvent -= HandleGameItemsUpdatedEvent;
    }
}
