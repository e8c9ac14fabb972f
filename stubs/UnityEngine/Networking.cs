// Stand-in for Unity's networking (UNet), two kiosks over TCP, so that the game's scripts run without the engine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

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
        internal static NetworkConnection toServer;
    }

    /// <summary>
    /// One end of a connection between two kiosks. A message goes as its length, then its kind, whether
    /// it is the receiver's own player, the object's netId and the body; what arrives waits in received
    /// until the frame loop reads it.
    /// </summary>
    public class NetworkConnection
    {
        internal const byte Spawn = 0, State = 1, Command = 2;
        readonly TcpClient tcp;
        internal readonly ConcurrentQueue<byte[]> received = new ConcurrentQueue<byte[]>();
        internal volatile bool closed = true;
        internal GameObject player;

        public NetworkConnection() { }

        internal NetworkConnection(TcpClient tcp)
        {
            this.tcp = tcp;
            closed = false;
            new Thread(Receive) { IsBackground = true }.Start();
        }

        void Receive()
        {
            try
            {
                var reader = new BinaryReader(tcp.GetStream());
                while (true) received.Enqueue(reader.ReadBytes(reader.ReadInt32()));
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
            closed = true;
        }

        internal void Send(byte kind, uint netId, bool own, byte[] body)
        {
            var message = new[] { kind, (byte)(own ? 1 : 0) }.Concat(BitConverter.GetBytes(netId)).Concat(body).ToArray();
            try
            {
                tcp.GetStream().Write(BitConverter.GetBytes(message.Length).Concat(message).ToArray());
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                closed = true;
            }
        }

        internal static uint NetId(byte[] message) { return BitConverter.ToUInt32(message, 2); }

        internal static NetworkReader Body(byte[] message) { return new NetworkReader(message.Skip(6).ToArray()); }

        internal void Close() { tcp?.Close(); closed = true; }
    }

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

        /// <summary>A client sends the message to the host; on the host it is read back at once.</summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (NetworkServer.active) RunCommand(new NetworkReader(writer.ToArray()));
            else if (NetworkClient.toServer != null) NetworkClient.toServer.Send(NetworkConnection.Command, 0, false, writer.ToArray());
            else Debug.LogError("Send command attempted with no connection: " + cmdName);
        }

        /// <summary>The command runs on the object of the message's netId.</summary>
        internal static void RunCommand(NetworkReader reader)
        {
            reader.ReadInt16();
            reader.ReadInt16();
            var command = commands[(int)reader.ReadPackedUInt32()];
            uint netId = reader.ReadNetworkId().Value;
            var target = NetworkManager.Find(netId);
            // The command runs on whichever object the netId names, with no check that the sending
            // connection owns that object, unlike UNet, which refuses a command from a client that
            // has no authority over its target.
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
        TcpListener listener;
        readonly ConcurrentQueue<TcpClient> accepted = new ConcurrentQueue<TcpClient>();
        readonly List<NetworkConnection> clients = new List<NetworkConnection>();
        int clientStartFrame;

        void Awake() { DontDestroyOnLoad(gameObject); }

        internal static NetworkIdentity Find(uint netId)
        {
            return Object.FindObjectsOfType<NetworkIdentity>().FirstOrDefault(i => i.netId.Value == netId);
        }

        // What arrives from the other kiosks is handled here, in the frame loop.
        void Update()
        {
            if (NetworkServer.active) Serve();
            var server = NetworkClient.toServer;
            if (server == null) return;
            while (server.received.TryDequeue(out var message))
            {
                var target = message[0] == NetworkConnection.Spawn
                    ? Spawn(NetworkConnection.NetId(message), false, message[1] == 1) : Find(NetworkConnection.NetId(message));
                if (target) target.GetComponent<NetworkBehaviour>().OnDeserialize(NetworkConnection.Body(message), message[0] == NetworkConnection.Spawn);
            }
            // A refused connection is dropped on the next frame, a lost one at once.
            if (!server.closed || clientStartFrame == Host.frameCount) return;
            StopClient();
            OnClientDisconnect(server);
        }

        void Serve()
        {
            while (accepted.TryDequeue(out var tcp))
            {
                var client = new NetworkConnection(tcp);
                client.player = Spawn(nextNetId++, true, false).gameObject;
                clients.Add(client);
                foreach (var identity in Object.FindObjectsOfType<NetworkIdentity>())
                {
                    var state = new NetworkWriter();
                    identity.GetComponent<NetworkBehaviour>().OnSerialize(state, true);
                    client.Send(NetworkConnection.Spawn, identity.netId.Value, identity.gameObject == client.player, state.ToArray());
                }
            }
            foreach (var client in clients.ToList())
            {
                while (client.received.TryDequeue(out var message)) NetworkBehaviour.RunCommand(NetworkConnection.Body(message));
                if (!client.closed) continue;
                Destroy(client.player);
                clients.Remove(client);
            }
            foreach (var changed in Object.FindObjectsOfType<NetworkBehaviour>().Where(b => b.syncVarDirtyBits != 0))
            {
                var writer = new NetworkWriter();
                changed.OnSerialize(writer, false);
                foreach (var client in clients) client.Send(NetworkConnection.State, changed.GetComponent<NetworkIdentity>().netId.Value, false, writer.ToArray());
                changed.syncVarDirtyBits = 0;
            }
        }

        public void StartHost()
        {
            NetworkServer.active = NetworkClient.active = true;
            Spawn(nextNetId++, true, true);
            listener = new TcpListener(IPAddress.Any, networkPort);
            listener.Start();
            var listening = listener;
            new Thread(() =>
            {
                try
                {
                    while (true) accepted.Enqueue(listening.AcceptTcpClient());
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        public void StartClient()
        {
            NetworkClient.active = true;
            clientStartFrame = Host.frameCount;
            var tcp = new TcpClient();
            try
            {
                // Connect blocks the frame until the other kiosk answers or refuses, unlike UNet,
                // whose client connects in the background and reports the result in a later frame;
                // a refusal here leaves a connection that is already closed, and Update drops it
                // one frame later.
                tcp.Connect(networkAddress, networkPort);
                NetworkClient.toServer = new NetworkConnection(tcp);
            }
            catch (SocketException)
            {
                tcp.Dispose();
                NetworkClient.toServer = new NetworkConnection();
            }
        }

        NetworkIdentity Spawn(uint netId, bool server, bool local)
        {
            // Whatever a spawn message is for, the object made here is always a copy of
            // playerPrefab, unlike UNet, which instantiates the prefab registered under the asset
            // id that the spawn message carries.
            var player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            var identity = player.GetComponent<NetworkIdentity>();
            identity.netId = new NetworkInstanceId(netId);
            identity.isServer = server;
            identity.isLocalPlayer = local;
            // The players live as long as the connection, across the scenes of the game.
            DontDestroyOnLoad(player);
            return identity;
        }

        public void StopHost()
        {
            NetworkServer.active = false;
            listener?.Stop();
            foreach (var client in clients) client.Close();
            clients.Clear();
            StopClient();
        }

        /// <summary>Ends the connection; the player objects go with it.</summary>
        public void StopClient()
        {
            foreach (var identity in Object.FindObjectsOfType<NetworkIdentity>()) Destroy(identity.gameObject);
            NetworkClient.active = false;
            NetworkClient.toServer?.Close();
            NetworkClient.toServer = null;
        }

        public virtual void OnClientError(NetworkConnection conn, int errorCode) { }
        public virtual void OnClientDisconnect(NetworkConnection conn) { }
    }
}
