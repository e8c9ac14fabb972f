/// <summary>
/// Keeps a local started/finished state for one game and syncs it with a socket.io server. Ready
/// and Finished check the connection and the current state, and throw SocketNotConnectedException
/// or InvalidGameStatusRequestException when a check fails. When the checks pass, they set both
/// flags before emitting "ready" or "finished". If a callback is given, it waits once for the
/// server's confirming "start" or "end" event. Server "start" and "end" events also change the
/// flags directly, and an "end" that arrives while the game is not finished locally raises
/// ServerFinishedUnexpected.
/// </summary>
public delegate void OnServerFinished();
public delegate void OnServerReady();

public class GameStatusService : SocketService<GameStatusService>
{
    private static class GameStatusEvent
    {
        public static readonly string Start = "start";
        public static readonly string End = "end";
    }

    private static class GameStatusAction
    {
        public static readonly string GameReady = "ready";
        public static readonly string GameFinished = "finished";
    }

    public event OnServerFinished ServerFinishedUnexpected;

    private bool finished;
    private bool started;
    /// <summary>
    /// Remembers which socket instance already has the start and end handlers attached.
    /// </summary>
    private Quobject.SocketIoClientDotNet.Client.Socket listeningSocket;

    protected override void Awake ()
    {
        base.Awake ();
        // The Socket.On handlers are registered on the first connect of each socket, not again on
        // a reconnect.
        ConnectedToSocket += OnConnectedToSocket;
    }

    public bool IsFinished()
    {
        return finished;
    }

    public bool IsStarted()
    {
        return started;
    }

    private void OnConnectedToSocket ()
    {
        if (listeningSocket == Socket)
        {
            return;
        }
        listeningSocket = Socket;
        Socket.On (GameStatusEvent.End, OnServerFinished);
        Socket.On (GameStatusEvent.Start, OnServerReady);
    }

    private void OnServerFinished ()
    {
        // An end event after a local Finished call finds finished already true, so it passes
        // silently; any other end event counts as the server ending the game on its own.
        if (!IsFinished())
        {
            finished = true;
            started = false;

            if (ServerFinishedUnexpected != null)
            {
                ServerFinishedUnexpected();
            }
        }
        else
        {
            // Both branches leave the same state; the branches differ only in whether the event is
            // raised.
            finished = true;
            started = false;
        }
    }

    private void OnServerReady ()
    {
        // A server start sets these flags whatever the local state was, including when no local
        // Ready call was made.
        finished = false;
        started = true;
    }

    public void Finished(OnServerFinished callback = null)
    {
        if (!IsConnected())
        {
            throw new SocketNotConnectedException("Cannot update the game status. Not connected to " + socketUrl);
        }

        if (!IsStarted ())
        {
            throw new InvalidGameStatusRequestException("Cannot execute the finished command, because the game was not started before");
        }

        if (IsFinished ())
        {
            throw new InvalidGameStatusRequestException("Cannot execute the finished command, because the game is already finished");
        }

        // The flags change before the server answers, so IsStarted is false at once and Ready is
        // allowed again right away.
        finished = true;
        started = false;

        if (callback != null)
        {
            // Once fires on the next end event from the server, whichever request that event
            // answers.
            Socket.Once (GameStatusEvent.End, () =>
            {
                callback ();
            });
        }

        Socket.Emit (GameStatusAction.GameFinished);
    }

    public void Ready(OnServerReady callback = null)
    {
        if (!IsConnected())
        {
            throw new SocketNotConnectedException ("Cannot update the game status. Not connected to " + socketUrl);
        }

        // Ready checks only the started flag. For example, after Ready (started true, finished
        // false) and then Finished (started false, finished true), Ready is accepted again.
        if (IsStarted ())
        {
            throw new InvalidGameStatusRequestException ("Cannot execute the ready command, because the game is already started");
        }

        finished = false;
        started = true;

        if (callback != null)
        {
            Socket.Once (GameStatusEvent.Start, () =>
            {
                callback();
            });
        }

        Socket.Emit (GameStatusAction.GameReady);
    }
}
