/*
 * Shows a digit by setting image to digits[digit], so digits needs a sprite at every index passed
 * in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreDigit : MonoBehaviour
{
	public Image image;
	public Sprite[] digits;

	public void SetDigit(int digit)
	{
		image.sprite = digits[digit];
	}
}
