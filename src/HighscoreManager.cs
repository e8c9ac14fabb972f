/*
 * Static entry point for sending the current score, switched on or off by the usehighscore
 * setting. Start stores the instance and, when the feature is on, connects to the configured URL.
 * sendScoreToServer builds an entry from GameManagerScript's name and character and
 * ScoreManagerScript's score and sends it. It does nothing when the feature is off or the socket
 * is not connected.
 */
using UnityEngine;

[RequireComponent(typeof(HighscoreService))]
public class HighscoreManager : MonoBehaviour
{
	private HighscoreService highscoreService;
		/// <summary>
		/// Set in Start, so static calls need Start to have run first.
		/// </summary>
		private static HighscoreManager instance;
		
	void Start ()
	{
				instance = this;

				if (!IniManager.usehighscore())
					return;

				highscoreService = GetComponent<HighscoreService>();
		
				highscoreService.ConnectedToSocket += OnConnected;
				highscoreService.UpdateAvailable += OnUpdateAvailable;
				highscoreService.Connect(IniManager.highscoreURL());

	}

		public static void sendScoreToServer()
		{
				if (!IniManager.usehighscore())
						return;
				instance.sendScore();
		}
		
		private void sendScore()
		{
				if (!IniManager.usehighscore())
						return;

				// When the socket is not connected, the score is dropped and nothing retries it.
				if (!highscoreService.IsConnected ())
						return;
		
				HighscoreEntry newEntry = new HighscoreEntry ();
				newEntry.name = GameManagerScript.name;
				newEntry.score = ScoreManagerScript.score;
				newEntry.player = GameManagerScript.character;

				try
				{
						highscoreService.Add(newEntry, () =>
				        {
								// Runs when the server's "ok" event arrives.
								Debug.Log("Entry added.");
						});
				}
				catch (SocketNotConnectedException e)
				{
						Debug.Log("Entry not added. Reason: " + e.Message);
				}
		}

		private void OnConnected ()
		{
				highscoreService.ConnectedToSocket -= OnConnected;
		}

		private void OnUpdateAvailable(int entries)
		{
				Debug.Log("Highscore update with " + entries + " entries available.");
		}
}
