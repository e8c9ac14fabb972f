/*
 * Holds game-wide state in static fields and forwards state changes to the PlayerController.
 * Setting the running flag to true switches the controller to its game state, and win or loss
 * calls go to its won and lost states.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class GameManagerScript : MonoBehaviour {

    private static GameManagerScript instance;

    public PlayerController playerController;
    
    public static int character;
    public static string name;

    public static int dangerIndex;
    public static string language = "en";

    private static bool gameIsRunning;

    // Use this for initialization
    void Start () {
        // Only the first started instance is stored. Every Start still calls setup on that stored
        // instance, which picks the game or intro state from the static flag.
        if (!instance) {
            instance = this;
        }
			
		instance.setup ();
    }

	public void setup(){
		if (gameIsRunning) {
			playerController.gameState();
		} else {
			playerController.introState();
		}
	}

    public static void gameRunning(bool newVal){
        if (!instance) {
            instance = new GameManagerScript();
        }
        
        gameIsRunning = newVal;
        
        if (gameIsRunning && instance.playerController) {
            instance.playerController.gameState();
        }
    }

    public static bool isGameRunning() {
        if (!instance) {
            instance = new GameManagerScript();
        }
        return gameIsRunning;
    }

    public static void playerWon() {
        instance.playerController.wonState();
    }

    public static void playerLost() {
        instance.playerController.lostState();
    }
	
}
