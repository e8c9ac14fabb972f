/*
 * Runs a spinner that lights the objects in activeList one after another, with a random delay that
 * grows at each step, until it stops on one. It then stores that index as the chosen danger and
 * shows the footer, and a button loads the next scene after half a second. While spinning, Update
 * starts a new Cycle step whenever none is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DangerZoneScript : MonoBehaviour {
	public GameObject[] activeList;
	public GameObject[] deactiveList;

	//for rotate spinner
	bool spin = true;
	bool isRunning;
	int currentIndex = 1;

	// for scene load & script (team) run
	int activateNext = 0;
	int deactiveNext = 0;

	public GameObject footer;
	public GameObject footerPleaseWait;

	[Header ("Please keep the bounds at least 0.5 appart")]
	public float baseStartTime = 1;
	[Tooltip("Please keep the bounds at least 0.5 appart")][Space (0.0f)]
	public float LowerBound = 1;
	[Tooltip ("Please keep the bounds at least 0.5 appart")][Space(0.0f)]
	public float UpperBound = 3;

	public  float waitingTime = 1;
	public AudioSource sndTicker;
	public AudioSource sndSuccess;

	// Use this for initialization
	void Start () {
		setup ();
		sndTicker.Play ();
	}

	private void setup() {
		spin = true;
		isRunning = false;
		for (int i=0;i<activeList.Length;++i)
		{
			activeList[i].SetActive (false);
		}

		// Converts the inspector values: baseStartTime is read in hundredths of a second, so 1
		// becomes 0.01 s, and waitingTime is scaled by 1000 and then counted down by one per frame
		// in Update once the spin stops.
		baseStartTime /= 100;
		waitingTime *= 1000;
	}

	// Update is called once per frame
	void Update () {
		if (spin && !isRunning) {
			StartCoroutine (Cycle ());
		}

		if (!spin && waitingTime > 0) {
			waitingTime--;
		}
	}

	//==========
	// New coroutine to rotate shape
	//===========
	IEnumerator Cycle()
	{
		isRunning = true;
		activeList[currentIndex].SetActive(true);
		
		yield return new WaitForSeconds(baseStartTime);
		
		// Each step slows the spin by a random LowerBound/100 to UpperBound/100 seconds. With
		// bounds 1 and 3 and a start of 0.01 s, roughly ten steps pass before the delay exceeds
		// 0.2 s, and the first step that waited longer than that stops on the element shown.
		if (baseStartTime <= 0.2) {
			baseStartTime += UnityEngine.Random.Range(LowerBound / 100, UpperBound / 100);
		} else {
			GameManagerScript.dangerIndex = currentIndex;
			spin = false;
			footer.SetActive (true);

			sndTicker.Stop ();
			sndSuccess.Play ();
		}
		// On the final step the element stays active so the selection remains visible;
		// currentIndex still advances afterwards, but dangerIndex already holds the chosen value.
		if (spin) {
			activeList[currentIndex].SetActive(false);
		}
		currentIndex++;
		if (currentIndex >= activeList.Length) {
			currentIndex = 0;
		}

		isRunning = false;
	}

	//==========
	// Click and actives
	//===========
	public void showActiveObjects()
	{
		if (activateNext < activeList.Length) {
			activeList [activateNext].SetActive (true);
			StartCoroutine (Cycle ());
			activateNext++;
		}	
	}
		
	public void showDeActiveObjects()
	{
		foreach (var shape in deactiveList) {
			if (!shape) {
				continue;
			}
			StartCoroutine (Cycle ());
			shape.SetActive (true);
		}

	}

	// use for load next scene
	public void OnButtonClicked()
	{
		footerPleaseWait.SetActive (true); //this the wait indicator indicates this
		sndSuccess.Play ();
		StartCoroutine (LoadNextScene ());
	}

	public void spinAgain() {
		footer.SetActive(false);
		setup();
		sndTicker.Play ();
	}
	
	IEnumerator LoadNextScene()
	{
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
	}
}
