/*
 * Handles a character-select button by storing the number after the underscore in the clicked
 * object's name as GameManagerScript.character, then loading a later scene after half a second.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.EventSystems;

public class PlayerSelectionScript : MonoBehaviour
{
    public void buttonClicked()
    {
        string btnName = EventSystem.current.currentSelectedGameObject.name;
        Debug.Log("The name is: " + btnName);

        char splitCharacter = '_';
        string[] buttonNameParts = btnName.Split(splitCharacter);
        // A name such as X_2 stores 2; a name with no underscore or a non-numeric second part
        // throws here.
        GameManagerScript.character = int.Parse(buttonNameParts[1]);
        
        Debug.Log("GameManagerScript.character: " + GameManagerScript.character);

        StartCoroutine(LoadNextScene());
    }

    IEnumerator LoadNextScene()
    {
        yield return new WaitForSeconds(.5f);
       
        if (!IniManager.usehighscore())
        {
            // Without high scores the scene at the next build index is skipped.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 2);
        }
        else 
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);            
        }   
    }
}
