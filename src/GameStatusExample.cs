/*
 * Drives a small status panel for the game-status service: Start disables both buttons, wires
 * their click handlers, subscribes to the service's connect and unexpected-finish events, and then
 * connects. Every event handler and button callback only writes the status string and raises
 * statusChanged. Update turns that flag into UI work: it rewrites the text and recomputes which
 * button is usable, then clears the flag. The service's connected and started state decides the
 * buttons, so Ready and Finish take turns as the game is started and finished.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GameStatusService))]
public class GameStatusExample : MonoBehaviour
{
    public Button GameIsReadyButton;
    public Button GameHasFinishedButton;
    public Text StatusText;

    private GameStatusService gameStatusService;
    private bool statusChanged;
    private string status;

    private void Start()
    {
        // The RequireComponent attribute on the class makes sure this lookup finds a service on
        // the same object.
        gameStatusService = GetComponent<GameStatusService>();

        if (GameIsReadyButton)
        {
            // Buttons start disabled; their real state is computed on the first redraw that the
            // flag set below forces.
            GameIsReadyButton.interactable = false;
            GameIsReadyButton.onClick.AddListener(OnGameIsReadyButtonPressed);
        }
        if (GameHasFinishedButton)
        {
            GameHasFinishedButton.interactable = false;
            GameHasFinishedButton.onClick.AddListener(OnGameHasFinishedButtonPressed);
        }

        // Raising the flag here makes the first Update show "Connecting..." and set the button
        // states.
        statusChanged = true;
        status = "Connecting...";

        gameStatusService.ConnectedToSocket += OnConnected;
        gameStatusService.ServerFinishedUnexpected += OnServerFinishedUnexpected;
        // Handlers are subscribed before connecting so the connected event has a listener when it
        // arrives.
        gameStatusService.Connect();
    }

    private void Update()
    {
        // Nothing is redrawn until a handler or button callback has flagged a change.
        if (!statusChanged)
        {
            return;
        }

        UpdateStatusText();
        UpdateButtonStates();

        statusChanged = false;
    }

    private void UpdateStatusText()
    {
        if (StatusText == null)
        {
            return;
        }
        StatusText.text = "Status: " + status;
    }

    private void OnConnected()
    {
        status = "Connected";
        // Unsubscribing means only the first connection changes the text.
        gameStatusService.ConnectedToSocket -= OnConnected;
        statusChanged = true;
    }

    private void UpdateButtonStates()
    {
        if (GameIsReadyButton)
        {
            // Ready and Finish are mutually exclusive, based on the service's started flag; Ready
            // also waits for the connection.
            GameIsReadyButton.interactable = gameStatusService.IsConnected() && !gameStatusService.IsStarted();
        }

        if (GameHasFinishedButton)
        {
            GameHasFinishedButton.interactable = gameStatusService.IsStarted();
        }
    }

    private void OnServerFinishedUnexpected()
    {
        // The service raises this only when the server's end event arrives while the game is not
        // already finished locally.
        statusChanged = true;
        status = "Server finished game unexpected.";
    }

    private void OnGameIsReadyButtonPressed()
    {
        Debug.Log("Ready button pressed");

        try
        {
            // Status is set before the call; if Ready throws, the catch shows why instead.
            status = "Game is ready. Waiting for server..";
            statusChanged = true;
            // The callback runs when the server's start event arrives, and it only sets fields,
            // which Update later renders.
            gameStatusService.Ready(() =>
            {
                statusChanged = true;
                status = "Game started on server side.";
                Debug.Log("Game started on server side.");
            });
        }
        catch (SocketNotConnectedException e)
        {
            // The flag raised before the call is still set, so Update shows this message in place
            // of the waiting text.
            status = e.Message;
            Debug.Log(e.Message);
        }
        catch (InvalidGameStatusRequestException e)
        {
            status = e.Message;
            Debug.Log(e.Message);
        }
    }

    private void OnGameHasFinishedButtonPressed()
    {
        Debug.Log("Finish button pressed");

        try
        {
            statusChanged = true;
            status = "Game is finished. Waiting for server..";
            gameStatusService.Finished(() =>
            {
                statusChanged = true;
                status = "Game finished on server side.";
                Debug.Log("Game finished on server side.");
            });
        }
        catch (SocketNotConnectedException e)
        {
            // Failures here are only logged, so the status text set above stays on screen.
            Debug.Log(e.Message);
        }
        catch (InvalidGameStatusRequestException e)
        {
            Debug.Log(e.Message);
        }
    }
}
