using System.Collections;
using System.Collections.Generic;
#if UNITY_5_5_OR_NEWER
using UnityEngine.Networking;
#else
using UnityEngine.Experimental.Networking;
#endif
using UnityEngine;
using UnityEngine.UI;

public class DisplayAnimationController : MonoBehaviour
{
	private Animator animator;

	public Sprite[] initialSprites;
	public string[] animatorControllerNames = {"DangersAnimationController_0", "DangersAnimationController_1",
		"DangersAnimationController_2", "DangersAnimationController_3"};

	// Use this for initialization
	void Start()
	{		
		var dangerIndex = GetDangerIndex();
		GetComponent<SpriteRenderer>().sprite = initialSprites[dangerIndex];
		animator = GetComponent<Animator>();
		animator.SetInteger("danger", dangerIndex); //prepare sprite
		StartCoroutine(LoadAnimatorController());
	}

	private IEnumerator LoadAnimatorController()
	{
		var dangerIndex = GetDangerIndex();
		var animatorControllerName = animatorControllerNames[dangerIndex];
		if (!animator.runtimeAnimatorController &&
			animatorControllerName != null && animatorControllerName.Length > 0)
		{
			ResourceRequest request = Resources.LoadAsync(animatorControllerName);
			yield return request;
			if (request != null && request.asset != null)
			{
				RuntimeAnimatorController anim = request.asset as RuntimeAnimatorController; 
				if (anim)
				{
					animator.runtimeAnimatorController = anim;
					animator.SetInteger("danger", dangerIndex);
				}
			}
		}
	}

	public int GetDangerIndex()
	{
		return GameManagerScript.dangerIndex;
	}

	public void SetTriggerSuccess()
	{
		animator.SetTrigger("success");
	}

	public void SetTriggerFail()
	{
		animator.SetTrigger("fail");
	}

}
