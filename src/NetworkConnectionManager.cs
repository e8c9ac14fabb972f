using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkConnectionManager : NetworkManager {
    // Start is called before the first frame update
    void Start () {
        if (IniManager.singleplayer ()) {
            return;
        }
        // int.Parse throws if the stored port is not numeric, which ends Start before connect
        // runs.
        this.networkPort = int.Parse (IniManager.getValue ("Player Info", "port", "64000"));
        this.networkAddress = IniManager.getValue ("Player Info", "serverip", "127.0.0.1");
        connect ();

    }

    /// <summary>
    /// If the ini marks neither server nor client, nothing is started.
    /// </summary>
    private void connect () {
        Debug.Log ("connecting...");
        if (IniManager.isServer ()) {
            this.StartHost ();
        } else if (IniManager.isClient ()) {
            this.StartClient ();
        }
    }

    public override void OnClientError (NetworkConnection conn, int errorCode) {
        base.OnClientError (conn, errorCode);
        Debug.Log ("OnClientError " + errorCode);
    }

    public override void OnClientDisconnect (NetworkConnection conn) {
        base.OnClientDisconnect (conn);
        Debug.Log ("OnClientDisconnect");
        StartCoroutine (connectAgain ());
    }

    IEnumerator connectAgain () {
        yield return new WaitForSeconds (2f);
        connect ();
    }

    private void OnDestroy () {
        if (IniManager.singleplayer ()) {
            return;
        }
        if (IniManager.isServer ()) {
            this.StopHost ();
        } else if (IniManager.isClient ()) {
            this.StopClient ();
        }
    }
}
