/*
 * Counts down once a second from countDownFrom on a label, then sends functionName to target.
 * Starting again restarts the count, and stopping or disabling the object cancels it.
 */
using UnityEngine;

public class ModalCountDown : MonoBehaviour
{
	public int countDownFrom = 5;
	public UILabel counterLabel;
	public GameObject target;
	public string functionName;
	private int counter;

	public void StartCountDown()
	{
		CancelInvoke("Tick");
		counter = countDownFrom;
		counterLabel.text = counter.ToString();
		InvokeRepeating("Tick", 1, 1);
	}

	public void StopCountDown()
	{
		CancelInvoke("Tick");
	}

	void OnDisable()
	{
		CancelInvoke("Tick");
	}

	void Tick()
	{
		counter--;
		counterLabel.text = counter.ToString();
		if(counter <= 0)
		{
			CancelInvoke("Tick");
			target.SendMessage(functionName);
		}
	}
}
