/*
 * Opens and closes a panel through the Animator's "IsOpen" bool. Each frame it enables the
 * CanvasGroup's input only while layer 0 is in the "Open" state. Awake zeroes the RectTransform
 * offsets so the edges sit on the anchors.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class Menu : MonoBehaviour{
	private Animator animator;
	private CanvasGroup canvasGroup;

	public bool IsOpen
	{
		get { 
			return animator.GetBool("IsOpen");
		}
		set { 
			animator.SetBool("IsOpen", value);
		}
	}

	public void Awake(){
		animator = GetComponent<Animator>();
		canvasGroup = GetComponent<CanvasGroup>();

		var rectTransform = GetComponent<RectTransform>();

		rectTransform.offsetMin
		= rectTransform.offsetMax
			= new Vector2(0, 0);
	}

	public void Update(){
		// During a transition the current state is still the source state, so input stays off
		// until "Open" is fully entered.
		if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Open")){
			canvasGroup.interactable 
				= canvasGroup.blocksRaycasts 
					= false;
		}else{
			canvasGroup.interactable 
				= canvasGroup.blocksRaycasts 
					= true;
		}
	}
}
