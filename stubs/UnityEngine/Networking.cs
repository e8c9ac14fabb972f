// Stand-in for Unity's networking (UNet), in one process and without sockets, so that the game's scripts run without the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SyncVarAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute { }

    public static class NetworkServer
    {
        public static bool active { get; internal set; }
    }

    public class NetworkClient
    {
        public static bool active { get; internal set; }
    }

    public class NetworkConnection { }

    public struct NetworkInstanceId
    {
        public uint Value;
        public NetworkInstanceId(uint value) { Value = value; }
    }

    public static class NetworkCRC
    {
        public static readonly Dictionary<string, int> behaviours = new Dictionary<string, int>();
        public static void RegisterBehaviour(string name, int channel) { behaviours[name] = channel; }
    }

    public class NetworkIdentity : MonoBehaviour
    {
        public NetworkInstanceId netId { get; internal set; }
        internal bool isServer, isLocalPlayer;
    }

    public class NetworkWriter
    {
        readonly List<byte> bytes = new List<byte>();

        public void Write(short value) { bytes.Add((byte)value); bytes.Add((byte)(value >> 8)); }
        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }

        /// <summary>Seven bits a byte, the high bit set on every byte but the last.</summary>
        public void WritePackedUInt32(uint value)
        {
            for (; value >= 0x80; value >>= 7) bytes.Add((byte)(value | 0x80));
            bytes.Add((byte)value);
        }

        public byte[] ToArray() { return bytes.ToArray(); }
    }

    public class NetworkReader
    {
        readonly byte[] bytes;
        int position;

        public NetworkReader(byte[] buffer) { bytes = buffer; }

        public short ReadInt16() { position += 2; return (short)(bytes[position - 2] | bytes[position - 1] << 8); }
        public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = bytes[position++];
                value |= (uint)(b & 0x7f) << shift;
                if (b < 0x80) return value;
            }
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        protected delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        static readonly Dictionary<int, (Type type, CmdDelegate call)> commands = new Dictionary<int, (Type, CmdDelegate)>();

        public bool isServer { get { return GetComponent<NetworkIdentity>().isServer; } }
        public bool isLocalPlayer { get { return GetComponent<NetworkIdentity>().isLocalPlayer; } }
        public uint syncVarDirtyBits { get; set; }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (EqualityComparer<T>.Default.Equals(value, fieldValue)) return;
            fieldValue = value;
            syncVarDirtyBits |= dirtyBit;
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            commands[cmdHash] = (invokeClass, func);
        }

        /// <summary>With a server in this process the message is read back and the command runs on the object of its netId.</summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Send command attempted with no server running: " + cmdName);
                return;
            }
            var reader = new NetworkReader(writer.ToArray());
            reader.ReadInt16();
            reader.ReadInt16();
            var command = commands[(int)reader.ReadPackedUInt32()];
            uint netId = reader.ReadNetworkId().Value;
            var target = Object.FindObjectsOfType<NetworkIdentity>().First(i => i.netId.Value == netId);
            command.call((NetworkBehaviour)target.gameObject.GetComponent(command.type), reader);
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
    }

    public class NetworkManager : MonoBehaviour
    {
        public int networkPort = 7777;
        public string networkAddress = "localhost";
        public GameObject playerPrefab;
        static uint nextNetId = 1;
        int clientStartFrame = -1;

        void Awake() { DontDestroyOnLoad(gameObject); }

        // The client finds no host kiosk in this process: it is dropped on the next frame.
        void Update()
        {
            if (clientStartFrame < 0 || clientStartFrame == Host.frameCount) return;
            clientStartFrame = -1;
            NetworkClient.active = false;
            OnClientDisconnect(new NetworkConnection());
        }

        public void StartHost()
        {
            NetworkServer.active = NetworkClient.active = true;
            Spawn(true);
        }

        public void StartClient()
        {
            NetworkClient.active = true;
            clientStartFrame = Host.frameCount;
        }

        /// <summary>Host-facing: a second kiosk connects to this host, and its player is spawned here.</summary>
        public GameObject Join() { return Spawn(false); }

        GameObject Spawn(bool local)
        {
            var player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            var identity = player.GetComponent<NetworkIdentity>();
            identity.netId = new NetworkInstanceId(nextNetId++);
            identity.isServer = true;
            identity.isLocalPlayer = local;
            // The players live as long as the connection, across the scenes of the game.
            DontDestroyOnLoad(player);
            return player;
        }

        public void StopHost()
        {
            foreach (var identity in Object.FindObjectsOfType<NetworkIdentity>()) Destroy(identity.gameObject);
            NetworkServer.active = false;
            StopClient();
        }

        public void StopClient()
        {
            NetworkClient.active = false;
            clientStartFrame = -1;
        }

        public virtual void OnClientError(NetworkConnection conn, int errorCode) { }
        public virtual void OnClientDisconnect(NetworkConnection conn) { }
    }
}
