/*
 * Gives game code static access to the game-status service, switched on or off by the
 * usegamestatus setting. Start stores the instance and, when the feature is on, connects to the
 * URL read from the settings. GameIsReady lets the caller go on in every case: at once when the
 * feature is off or the request throws, and otherwise when the server sends start. GameIsFinished
 * sends the finished command when the feature is on and only logs errors.
 */
using UnityEngine;

public class GameStatusManager : MonoBehaviour
{
		private static GameStatusManager instance;
		private GameStatusService gameStatusService;

		private bool connectedToServer = false;

		public delegate void OnGameIsReadyReturnFromServer();
		public event OnGameIsReadyReturnFromServer gameIsReadyReturnFromServer;
	
		void Start ()
		{
				// The instance is stored before the setting check, so the static methods can reach
				// it even when the feature is off; in that case the service field stays null.
				instance = this;
		
				if (!IniManager.usegamestatus())
						return;
		
				gameStatusService = GetComponent<GameStatusService>();
		
				gameStatusService.ConnectedToSocket += OnConnected;
				gameStatusService.ServerFinishedUnexpected += OnServerFinishedUnexpected;
				gameStatusService.Connect(IniManager.gamestatusURL());
		}

		private void OnConnected ()
		{
				// Nothing shown sets this back to false after it becomes true.
				connectedToServer = true;
				gameStatusService.ConnectedToSocket -= OnConnected;
		}

		private void OnServerFinishedUnexpected()
		{
				Debug.Log ("Server finished game unexpected.");
		}

		public static bool isConnectedToServer()
		{
				// Start must have run first, because instance is null until then.
				return instance.connectedToServer;
		}

		public static void GameIsReady(OnGameIsReadyReturnFromServer gameIsReadyReturnFromServer)
		{
				if (!IniManager.usegamestatus())
				{
						// With the feature off, the caller continues immediately without any
						// server round trip.
						gameIsReadyReturnFromServer ();
						return;
				}
		
				try
				{
						instance.gameStatusService.Ready(() => {
								gameIsReadyReturnFromServer ();
								Debug.Log ("Game started on server side.");
						});
				}
			catch (SocketNotConnectedException e)
				{
						// A failed request still invokes the callback, so the game goes on without
						// the server.
						gameIsReadyReturnFromServer ();
						Debug.Log (e.Message);
				}
				catch (InvalidGameStatusRequestException e)
				{
						gameIsReadyReturnFromServer ();
						Debug.Log (e.Message);
				}
		}

		public static void GameIsFinished()
		{
				if (!IniManager.usegamestatus())
						return;
		
				try
				{
						instance.gameStatusService.Finished(() => {
								Debug.Log ("Game ended on server side.");
						});
				}
			catch (SocketNotConnectedException e)
				{
						Debug.Log (e.Message);
				}
				catch (InvalidGameStatusRequestException e)
				{
						Debug.Log (e.Message);
				}
		}
}
