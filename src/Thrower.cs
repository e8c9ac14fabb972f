/*
 * Shows a thrower in one of two poses by keeping exactly one of two objects active; ShowHandsUp
 * raises the hands and lowers them again after duration seconds through Invoke.
 */
using UnityEngine;

public class Thrower : MonoBehaviour 
{
	public GameObject handsUpGameObject;
	public GameObject handsDownGameObject;

	public bool startWithHandsUp;

	void Start () 
	{
		SetHandsUp(startWithHandsUp);
	}
	
	public void ShowHandsUp(float duration = 1f)
	{
		SetHandsUp(true);
		Invoke("ShowHandsDown", duration);
	}

	public void ShowHandsDown()
	{
		SetHandsUp(false);
	}

	public void SetHandsUp(bool up)
	{
		handsUpGameObject.SetActive(up);
		handsDownGameObject.SetActive(!up);
	}

	public bool GetHandsUp()
	{
		return handsUpGameObject.activeSelf;
	}
}
