using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/**
 * Erzeugt Bälle an einem spezifischen Positionen.
 * Bewegt die Throwers damit die Bälle aussehen, als kämen sie aus den Armen.
 */
public class BallManagerScript : MonoBehaviour {
	
	public Thrower topThrower;
	public Thrower bottomThrower;
	public Transform spawnUp;
	public Transform spawnDown;
	public GameObject ball; // prefab ball
	
	public float speedMinTop = 20f; // Bal min initial force
	public float speedMaxTop = 20f;
	public float speedMinBottom = 20f; // Bal min initial force
	public float speedMaxBottom = 20f;

	[Header ("angleUpMin = 160 and angleUpMax = 167")]
	public float angleUpMin;
	public float angleUpMax;

	[Header ("angleDownMin = 140 and angleDownMax = 150")]
	public float angleDownMin;
	public float angleDownMax;

	private float InstantiationTimer = 3.0f; // time until the first ball is thrown
	private float maxInstantationTime = 3.0f; // default time to spawn the first ball
	private float minInstantationTime = 1.5f; // the fastest a ball can spawn
	
	public float holdBallDuration = 1.0f; // time the a ball is held before being thrown

	public bool debugThrowBothBalls;

	void Start () {
		// The hold time is taken off the first countdown, so the first ball leaves the hands at
		// the 3 s mark. Example: 3 - 1 = 2 s to spawn, plus 1 s held.
		InstantiationTimer -= holdBallDuration;
	}
	
	void Update () {
		if (GameManagerScript.isGameRunning()) {
			CreatePrefab();
		}
	}

	/// <summary>
	/// With force the timer is ignored. A rand in 0..1 picks the side, and a negative rand means a
	/// random side.
	/// </summary>
	private void CreatePrefab(bool force = false, float rand = -1){
		InstantiationTimer -= Time.deltaTime;
		if(InstantiationTimer <= 0 || force){
			// calculate random shoot speed between two speeds and pick one of the two players
			float angle;
			bool shadowIsTop;
			GameObject newBall;
			float speedMin, speedMax;

			float randomPicker = rand >= 0? rand: UnityEngine.Random.Range(0f, 1f);
			// Below 0.5 the top thrower throws, otherwise the bottom one.
			if(randomPicker < 0.5f)
			{
				speedMin = speedMinTop;
				speedMax = speedMaxTop;

				newBall = Instantiate(ball, spawnUp.position, Quaternion.identity);
				newBall.GetComponent<BallShadow>().isTop = true;

				angle = UnityEngine.Random.Range(angleUpMin, angleUpMax);
				shadowIsTop = true;
				
				topThrower.ShowHandsUp(holdBallDuration);
			}
			else
			{
				speedMin = speedMinBottom;
				speedMax = speedMaxBottom;

				newBall = Instantiate(ball, spawnDown.position, Quaternion.identity);
				newBall.GetComponent<BallShadow>().isTop = false;

				angle = UnityEngine.Random.Range(angleDownMin, angleDownMax);
				shadowIsTop = false;
				
				bottomThrower.ShowHandsUp(holdBallDuration);
			}

            float speed = UnityEngine.Random.Range(speedMin, speedMax);
			
			// set shoot parameters
			newBall.GetComponent<throwBall>().enableThrow(angle, speed, shadowIsTop, holdBallDuration);
			
			// The interval shrinks by 0.1 s per point. At score 5 it is 2.5 s, and from score 15
			// on it stays at the 1.5 s floor.
			InstantiationTimer = maxInstantationTime - 0.1f * ScoreManagerScript.getScore();
			if (InstantiationTimer < minInstantationTime) {
				InstantiationTimer = minInstantationTime;
			}

			// The !force check stops the second ball from spawning a third. Passing 1 or 0 sends
			// that ball from the opposite side to this one.
			if (debugThrowBothBalls && Application.isEditor && !force)
			{
				CreatePrefab(true, randomPicker < 0.5f ? 1 : 0);
			}
		}
	}
	
	private IEnumerator TemporarilyDeactivate(float duration) {
		yield return new WaitForSeconds(duration);
	}
}
