/*
 * On a button click, sets the language to English and loads the next scene in build order after a
 * 0.5 second delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnglishMenuScript : MonoBehaviour
{
	public void buttonClicked() { //called buttonclick
		GameManagerScript.language = "en";
		StartCoroutine (LoadNextScene ());

	}

	IEnumerator LoadNextScene() { //delay code
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);

	}
}
