/*
 * Gates a name-entry screen: it hides or blanks the configured keyboard keys, keeps the first
 * typed character upper-case, and enables its own button only once the text is long enough. A
 * click stores the text in GameManagerScript.name and loads the next scene in build order after
 * half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NameInputScript : MonoBehaviour {
    public GameObject inputField;
    Button button;
    public GameObject[] hiddenKeyboardKeys;
    public GameObject[] invisibleKeyboardKeys;
    public int minInputCharacters = 3;
    public bool autoCapitalizeFirstCharacter = true;

    void Start () {
        foreach (GameObject key in hiddenKeyboardKeys) {
            key.SetActive (false);
        }
        // These keys stay active in the hierarchy, but their image, button and first child are
        // switched off, so they show nothing and take no clicks.
        foreach (GameObject key in invisibleKeyboardKeys) {
            key.GetComponent<Image> ().enabled = false;
            key.GetComponent<Button> ().enabled = false;
            key.transform.GetChild (0).gameObject.SetActive (false);
        }
        button = GetComponent<Button> ();
        UpdateButtonAndText ();
    }

    public void buttonClicked () {
        GameManagerScript.name = inputField.GetComponent<InputField> ().text;
        StartCoroutine (LoadNextScene ());
    }

    IEnumerator LoadNextScene () {
        yield return new WaitForSeconds (0.5f);
        SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex + 1);
    }

    public void UpdateButtonAndText () {
        if (autoCapitalizeFirstCharacter) {
            InputField inputFieldText = inputField.GetComponent<InputField> ();
            if (inputFieldText.text.Length > 0) {
                string text = inputFieldText.text;
                // For example "bob" becomes "Bob"; with the default minimum of 3, "Bo" leaves the
                // button disabled.
                text = char.ToUpper (text[0]) + text.Substring (1);
                inputFieldText.text = text;
            }
        }
        button.interactable = IsValidInput ();
    }

    private bool IsValidInput () {
        return inputField.GetComponent<InputField> ().text.Length >= minInputCharacters;
    }
}
