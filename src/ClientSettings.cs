/*
 * Holds the scores and start-readiness flags for a client and a server.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClientSettings : MonoBehaviour
{
	public int clientScore;
	public int serverScore;
	public bool clientReadyToStartGame;
	public bool serverReadyToStartGame;
}
