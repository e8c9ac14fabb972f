using UnityEngine;

public class aspectScript : MonoBehaviour
{
	public Transform background;
	// Update is called once per frame
	void Update () {
		Vector3 b = background.GetComponent<Renderer>().bounds.size;
		// Orthographic size is half the view height, so this makes the view exactly as wide as the
		// background.
		Camera.main.orthographicSize = b.x / Camera.main.aspect / 2;
	}
}
