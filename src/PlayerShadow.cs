/*
 * Scales this shadow between minScale and maxScale of its starting scale by how high player is
 * above its starting height, over a range of playerRelativeMinY units.
 */
using UnityEngine;

public class PlayerShadow : MonoBehaviour 
{
	public float maxScale = 1f;
	public float minScale = 0.2f;

	public float playerRelativeMinY = 30f;

	public float startDelay = 0.2f;

	public Transform player;

	public bool shadowLargerWhenPlayerHigher = true;

	private Vector3 startScale;

	private float playerStartY;
	private bool didStart;

	void Start () 
	{
		// Start2 samples the heights only after startDelay seconds; until then Update does
		// nothing.
		Invoke("Start2", startDelay);
	}
	
	void Start2()
	{
		playerStartY = player.position.y;
		startScale = transform.localScale;
		didStart = true;
	}

	void Update () 
	{
		if(!didStart)
		{
			return;
		}

		UpdateShadow();
	}

	private void UpdateShadow()
	{
		float yPercentageResult = PlayerYPercentage();

		float shadowPercentageResult = minScale + (maxScale - minScale) * yPercentageResult;

		transform.localScale = startScale * shadowPercentageResult;
	}

	// 1 is ground 0 is playerRelativeMinY
	private float PlayerYPercentage()
	{
		float minY = playerStartY;
		float maxY = playerStartY + playerRelativeMinY;

		float clampedY = Mathf.Max(minY, Mathf.Min(player.position.y, maxY));

		// With start 0 and range 30, a player at y 6 gives 0.8 here, flipped to 0.2 below, so the
		// default scale factor is 0.2 + 0.8 * 0.2 = 0.36.
		float yPercentageResult = Mathf.Abs(((clampedY - minY) / (maxY - minY)) - 1);

		if(shadowLargerWhenPlayerHigher)
		{
			yPercentageResult--;
			yPercentageResult = Mathf.Abs(yPercentageResult);
		}

		return yPercentageResult;
	}
}
