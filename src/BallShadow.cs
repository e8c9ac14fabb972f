using UnityEngine;

/**
 * Erzeugt rechteck-Schatten und bewegt ihn wie erwartet.
 * Dafür bekommt es die Transfrom-objecte, an denen sich die Schatten bewegen. Darüber wird auch der Winkel interpoliert.
 *
 * Hinweis: Die die Schatten vorher in Photoshop vorberechnet wurden, sind die vorgeschlagene Einstellungen für die maximale Größe des Schattens:
 * 
 * Top Shadows: 484x477 (484/373 Seitenverhältnis)
 * Bottom Shadows: 408x374 (408/373 Seitenverhältnis)
 * 
 * Bottom Shadows schaut kleiner aus, weil er 1 pixel nach oben positioniert wurde. 
 * Gemeint ist der 2. Punkt in "BallShadowBottomStart" (408,373). Wenn dieser als Mittelpunkt verleit wird, dann dürfte der Schatten nur 407 hoch sein. 
 */
public class BallShadow : MonoBehaviour {
	
	public GameObject shadowPrefab;	// der schatten
	public Transform topStart, topEnd;
	public Transform bottomStart, bottomEnd;
	public Transform shadow;
	
	public bool isTop; 		// ist der Boden des Balls der obere Limit?
	public bool lockToEnd; 	// ist der Schatten gelockt zum Ende bewegend? (arbeitet 100% in 2D)
	public bool scaleBallWithShadow; // soll der Ball der an den Schatten gestalten Mass verändern? (arbeitet 100% in 2D)
	
	private Vector3 startBallRelativeScale;

	// Use this for initialization
	void Start () {
		
		// Only the first object with the tag is used. If none exists, the [0] index throws.
		if (!topStart) {
			topStart = GameObject.FindGameObjectsWithTag ("BallShadowTopStart") [0].transform;
		}
		if (!topEnd) {
			topEnd = GameObject.FindGameObjectsWithTag ("BallShadowTopEnd") [0].transform;
		}
		if (!bottomStart) {
			bottomStart = GameObject.FindGameObjectsWithTag ("BallShadowBottomStart") [0].transform;
		}
		if (!bottomEnd) {
			bottomEnd = GameObject.FindGameObjectsWithTag ("BallShadowBottomEnd") [0].transform;
		}
		
		// isTop is read here to choose the spawn point, so it must be set before Start runs.
		shadow = Instantiate(shadowPrefab, startPoint().position, Quaternion.identity).transform;
	}
	
	public void FadeOut(float time){
		shadow.gameObject.GetComponent<FadeObjectInOut>().FadeOut(time);
	}
	
	private Transform startPoint() {
		return isTop ? topStart : bottomStart;
	}
	
	private Transform endPoint() {
		return isTop ? topEnd : bottomEnd;
	}
	
	/// <summary>
	/// The percentage is clamped to 0..1. 0 gives the topStart scale and 1 the bottomStart scale.
	/// Example: scales 1 and 2 at 0.25 give 1.25.
	/// </summary>
	private Vector3 shadowScale(float percentage = 0f) {

        percentage = Mathf.Max(0, Mathf.Min(percentage, 1));

	    var startScaleTop = topStart.localScale;
	    var startScaleBottom = bottomStart.localScale;
	    var currentScale = startScaleTop + (startScaleBottom - startScaleTop)*percentage;
	    
	    return currentScale;

    }
	
	/// <summary>
	/// Ballshadow scale out, relative to shadow scale.
	/// </summary>
	/// <returns>The shadow scale.</returns>
	/// <param name="percentage">Percentage.</param>
	private Vector3 ballScale(float percentage = 0f) {

		percentage = Mathf.Max(0, Mathf.Min(percentage, 1));

		var startScaleTop = topStart.localScale;
		var startScaleBottom = bottomStart.localScale;
		var currentScale = startScaleTop + (startScaleBottom - startScaleTop)*percentage;

		return currentScale;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 shadowPoint = shadow.position;
		shadowPoint.x = transform.position.x; // X holen
		
		float pointX0 = startPoint().position.x;
		float pointX1 = endPoint().position.x;
		
	    // The start and end points must differ in x. The fraction is not clamped, so past the end
	    // points the shadow's y keeps going along the same line.
	    float shadowPointXPercentage = (shadowPoint.x - pointX0) / (pointX1 - pointX0);
		if (lockToEnd) {
			shadowPointXPercentage = 1;
		}
		
		float pointY0 = startPoint().position.y;
		float pointY1 = endPoint().position.y;
		
		float newY = pointY0 + (pointY1 - pointY0) * shadowPointXPercentage;
		shadowPoint.y = newY; // Y interpoliert

        shadow.position = shadowPoint;

        
		// Scale follows the shadow's y between topStart and bottomStart; shadowScale clamps the
		// fraction.
		pointY0 = topStart.position.y;
		pointY1 = bottomStart.position.y; // Use start to have smaller shadow
		
		float shadowYPercentage = (newY - pointY0) / (pointY1 - pointY0);
		
		shadow.localScale = shadowScale(shadowYPercentage);
		if (scaleBallWithShadow) {
			// A zero vector means the ratio is not yet captured. The first frame only stores the
			// ball-to-shadow ratio, and later frames keep it. Example: ball 0.5 and shadow 2 give
			// 0.25, so shadow 4 gives ball 1.
			if (startBallRelativeScale == Vector3.zero) {
				var parentBallLocalScale = gameObject.transform.localScale;
				startBallRelativeScale = new Vector3(
					parentBallLocalScale.x / shadow.localScale.x, 
					parentBallLocalScale.y / shadow.localScale.y, 
					parentBallLocalScale.z / shadow.localScale.z);
			} else {
				transform.localScale = new Vector3(
					shadow.localScale.x * startBallRelativeScale.x, 
					shadow.localScale.y * startBallRelativeScale.y, 
					shadow.localScale.z * startBallRelativeScale.z);
			}
		}
	}

	private void OnDestroy() {
		// The shadow is created without a parent, so it does not go away with the ball unless
		// destroyed here.
		if(shadow && shadow.gameObject){
			Destroy(shadow.gameObject);
		}
	}

}
