/*
 * Wraps the highscore server's socket.io protocol. An "update" event carries an entry count that
 * goes to UpdateAvailable. A "list" event carries a JSON array that goes to the Get callbacks
 * waiting for it. Get queues its callback and emits "get". Add sends the entry as JSON. Add and
 * Clear each wait once for an "ok" event when given a callback.
 */
using Newtonsoft.Json;
using UnityEngine;

public delegate void OnUpdateAvailable(int entries);
public delegate void OnListReceived(HighscoreEntry[] entries);
public delegate void OnEntryAdded();
public delegate void OnListCleared();

public class HighscoreService : SocketService<HighscoreService>
{
    private static class HighscoreSocketEvent
    {
        public static readonly string UpdateAvailable = "update";
        public static readonly string List = "list";
        public static readonly string Ok = "ok";
    }

    private static class HighscoreSocketAction
    {
        public static readonly string Get = "get";
        public static readonly string Add = "add";
        public static readonly string Clear = "clear";
    }

    public event OnUpdateAvailable UpdateAvailable;

    /// <summary>
    /// This private event works as the queue of Get callbacks still waiting for a list.
    /// </summary>
    private event OnListReceived ListReceived;

    protected override void Awake () {
        base.Awake ();
        ConnectedToSocket += OnConnectedToSocket;
    }

    private void OnConnectedToSocket () {
        Socket.On (HighscoreSocketEvent.UpdateAvailable, OnUpdateAvailable);
        Socket.On (HighscoreSocketEvent.List, OnListReceived);
    }

    private void OnUpdateAvailable (object data) {
        if (UpdateAvailable == null) {
            return;
        }
        // The payload text is parsed as an integer, so "5" becomes 5, and text that is not a
        // number makes int.Parse throw.
        UpdateAvailable(int.Parse (data.ToString ()));
    }

    private void OnListReceived (object data) {
        if (ListReceived == null) {
            return;
        }

        HighscoreEntry[] entries= JsonConvert.DeserializeObject<HighscoreEntry[]>(data.ToString());
        ListReceived (entries);
        // The queue is emptied after one list, so several Get calls made before a reply all
        // receive that same list, and each callback runs once.
        ListReceived = null;
    }

    public void Get (OnListReceived callback) {
        if (!IsConnected ()) {
            // A reconnect is started, but this call still throws, so the caller has to try again
            // later.
            Socket.Connect();
            throw new SocketNotConnectedException ("Cannot load Entires. Not connected to " + socketUrl);
        }
        ListReceived += callback;
        Socket.Emit (HighscoreSocketAction.Get);
    }

    public void Add (HighscoreEntry entry, OnEntryAdded callback = null) {
        if (!IsConnected ()) {
            throw new SocketNotConnectedException ("Cannot add the Entry. Not connected to " + socketUrl);
        }

        // Dates use ISO format so the entry's time field is sent in a standard text form.
        string serializedEntry = JsonConvert.SerializeObject(entry, Formatting.Indented, new JsonSerializerSettings {
            DateFormatHandling = DateFormatHandling.IsoDateFormat
        });

        if (callback != null) {
            // Add and Clear both wait on the same "ok" event, so if both are pending, the first
            // "ok" fires both callbacks.
            Socket.Once (HighscoreSocketEvent.Ok, () => {
                callback ();
            });
        }

        Socket.Emit (HighscoreSocketAction.Add, serializedEntry);
    }

    public void Clear (OnListCleared callback) {
        if (!IsConnected ()) {
            throw new SocketNotConnectedException ("Cannot clear the Highscore. Not connected to " + socketUrl);
        }
        if (callback != null) {
            Socket.Once (HighscoreSocketEvent.Ok, () => {
                callback ();
            });
        }
        Socket.Emit (HighscoreSocketAction.Clear);
    }
}
