/*
 * Holds a player's networked score and name: commands that run on the server change them, and the
 * score travels back to every copy as a synced variable. Each Call method either runs its command
 * directly on a host or writes a message whose hash the static constructor registered against an
 * Invoke method, which reads the same fields back on the server. OnSerialize and OnDeserialize
 * move only the score, guarded by dirty bit 1, which the Networkscore setter sets.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkPlayerObjectData : NetworkBehaviour {

    public bool isThisTheLocalPlayer = false;

    [SyncVar] public int score;

    public string playerName;

    public int Networkscore {
        get { return score; }
        // Changes must go through this setter rather than the field, since SetSyncVar sets dirty
        // bit 1, which OnSerialize checks.
        set { SetSyncVar (value, ref score, 1); }
    }

    // Start is called before the first frame update
    void Start () {
        CallCmdChangeSettings ();
    }

    // Update is called once per frame
    void Update () {

        if (!isLocalPlayer) {
            return;
        }
        // Set only on the local player's object and never cleared.
        isThisTheLocalPlayer = true;
    }

    public void changeScore (int score) {
        CallCmdChangeScore (score);
    }

    [Command]
    void CmdChangeSettings () {
        if ( ! isLocalPlayer) {
            playerName = "Player 2";
        } else {
            playerName = "Player 1";
        }
    }

    [Command]
    void CmdChangeScore (int newScore) {
        Networkscore = newScore;
    }

    private void UNetVersion () {

    }

    static int kCmdCmdChangeSettings = -910102837;

    protected static void InvokeCmdCmdChangeSettings (NetworkBehaviour obj, NetworkReader reader) {
        if (!NetworkServer.active) {
            Debug.LogError ("Command CmdChangeSettings called on client.");
            return;
        }

        ((NetworkPlayerObjectData) obj).CmdChangeSettings ();
    }

    static int kCmdCmdChangeScore = 459951338;

    protected static void InvokeCmdCmdChangeScore (NetworkBehaviour obj, NetworkReader reader) {
        if (!NetworkServer.active) {
            Debug.LogError ("Command CmdChangeScore called on client.");
            return;
        }

        ((NetworkPlayerObjectData) obj).CmdChangeScore ((int) reader.ReadPackedUInt32 ());
    }

    public void CallCmdChangeSettings () {
        if (!NetworkClient.active) {
            Debug.LogError ("Command function CmdChangeSettings called on server.");
            return;
        }

        // A host is both client and server, so the command runs in place without a message.
        if (isServer) {
            CmdChangeSettings ();
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter ();
        networkWriter.Write ((short) 0);
        networkWriter.Write ((short) 5);
        // The hash must equal the key registered in the static constructor, since the server looks
        // up the Invoke delegate by it.
        networkWriter.WritePackedUInt32 ((uint) kCmdCmdChangeSettings);
        networkWriter.Write (GetComponent<NetworkIdentity> ().netId);

        SendCommandInternal (networkWriter, 0, "CmdChangeSettings");
    }

    public void CallCmdChangeScore (int newScore) {
        if (!NetworkClient.active) {
            Debug.LogError ("Command function CmdChangeScore called on server.");
            return;
        }

        if (isServer) {
            CmdChangeScore (newScore);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter ();
        networkWriter.Write ((short) 0);
        networkWriter.Write ((short) 5);
        networkWriter.WritePackedUInt32 ((uint) kCmdCmdChangeScore);
        networkWriter.Write (GetComponent<NetworkIdentity> ().netId);
        // Written after the netId to match the single ReadPackedUInt32 in InvokeCmdCmdChangeScore;
        // negative scores survive because the int-to-uint casts on both sides round-trip.
        networkWriter.WritePackedUInt32 ((uint) newScore);
        SendCommandInternal (networkWriter, 0, "CmdChangeScore");
    }

    static NetworkPlayerObjectData () {
        NetworkBehaviour.RegisterCommandDelegate (typeof (NetworkPlayerObjectData), kCmdCmdChangeSettings, InvokeCmdCmdChangeSettings);
        NetworkBehaviour.RegisterCommandDelegate (typeof (NetworkPlayerObjectData), kCmdCmdChangeScore, InvokeCmdCmdChangeScore);
        NetworkCRC.RegisterBehaviour ("NetworkPlayerObjectData", 0);
    }

    public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
        if (forceAll) {
            writer.WritePackedUInt32 ((uint) score);
            return true;
        }
        bool dirty = false;
        // Example: after Networkscore = 7, the bits are 1, so 1 then 7 are written and true is
        // returned; with no change only 0 is written and false is returned.
        if ((syncVarDirtyBits & 1u) != 0u) {
            if (!dirty) {
                writer.WritePackedUInt32 (syncVarDirtyBits);
                dirty = true;
            }
            writer.WritePackedUInt32 ((uint) score);
        }

        if (!dirty) {
            writer.WritePackedUInt32 (syncVarDirtyBits);
        }
        return dirty;
    }

    public override void OnDeserialize (NetworkReader reader, bool initialState) {
        if (initialState) {
            score = (int) reader.ReadPackedUInt32 ();
            return;
        }
        int dirtyBits = (int) reader.ReadPackedUInt32 ();
        if ((dirtyBits & 1) != 0) {
            score = (int) reader.ReadPackedUInt32 ();
        }
    }

}
