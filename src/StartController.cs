using UnityEngine;
using UnityEngine.SceneManagement;

// Switches to the correct scene for the current use case
public class StartController : MonoBehaviour
{
	/// <summary>
	/// Jumps two scenes ahead in single player and one ahead in a match, so build order must match.
	/// </summary>
	void Start()
	{
		if(IniManager.singleplayer())
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 2);
		}  
		else
		{
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
		}
	}
}
