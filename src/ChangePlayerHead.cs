/*
 * Turns on the one head object whose slot matches the character index stored in GameManagerScript;
 * an index outside 0 to 3 leaves all four heads as they are.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChangePlayerHead : MonoBehaviour {
	private Animator anim;
	public GameObject player_1;
	public GameObject player_2;
	public GameObject player_3;
	public GameObject player_4;

	// Use this for initialization
	void Start () {
		if(GameManagerScript.character == 0 ){
			player_1.SetActive(true);
		} else if(GameManagerScript.character == 1 ){
			player_2.SetActive(true);
		} else if(GameManagerScript.character == 2 ){
			player_3.SetActive(true);
		} else if(GameManagerScript.character == 3 ){
			player_4.SetActive(true);
		}		
	}




}
