/*
 * Generic singleton base that owns one Socket.IO client socket. It opens the socket on Connect,
 * tracks whether the connect event has arrived, and raises ConnectedToSocket and
 * DisconnectedFromSocket. Disconnect, also run on destroy and on quit, removes the handlers and
 * drops the socket so Connect can create a new one.
 */
using UnityEngine;
using Quobject.SocketIoClientDotNet.Client;

public delegate void OnConnectedToSocket();
public delegate void OnDisconnectedFromSocket();

public class SocketService<T>: GenericSingletonMonoBehaviour<T> where T : Component 
{
	protected Socket Socket { get; private set; }

	public event OnConnectedToSocket ConnectedToSocket;
	public event OnDisconnectedFromSocket DisconnectedFromSocket;

	public string socketUrl = "http://localhost:3000/";
	bool connected = false;

	public void Connect(string url = null)
	{
		if (Socket != null) {
			Debug.LogError("Connect Method already called");
			return;
		}

		// A url passed here replaces socketUrl for later opens too.
		if (url != null) {
			socketUrl = url;	
		}

		OpenSocket();
	}

	public void Disconnect()
	{
		CloseSocket();
	}

	void OnDestroy()
	{
		Disconnect();
	}

	void OnApplicationQuit()
	{
		Disconnect();
	}

	protected void OpenSocket()
	{
		if (Socket != null) {
			return;
		}

		Debug.Log("Open socket to " + socketUrl);

		Socket = IO.Socket(socketUrl);
		Socket.On (Quobject.SocketIoClientDotNet.Client.Socket.EVENT_CONNECT, OnConnectedToSocket);	
		Socket.On (Quobject.SocketIoClientDotNet.Client.Socket.EVENT_DISCONNECT, OnDisconnectedFromSocket);

		Socket.Connect();
	}

	protected void CloseSocket()
	{
		if (Socket == null) {
			return;
		}	

		Socket.Off ();
		Socket.Disconnect ();
		Socket = null;
		connected = false;
	}

	public bool IsConnected()
	{
		return Socket != null && connected == true;
	}

	void OnConnectedToSocket()
	{
		connected = true;

		if (ConnectedToSocket != null) {
			ConnectedToSocket();
		}
	}

	void OnDisconnectedFromSocket()
	{
		// On a disconnect the same socket is asked to connect again, and connected stays false
		// until the connect event fires.
		Socket.Connect ();
		connected = false;

		if (DisconnectedFromSocket != null) {
			DisconnectedFromSocket();
		}
	}
}
