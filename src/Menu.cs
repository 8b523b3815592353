/*
 * Slides and fades a UI panel in and out with DOTween. Init records the shown position, moves the
 * panel away by scale times the main menu's scale in menuDir, and sets its graphics to the hidden
 * alpha, so Init must run before Show. Show acts only when the menu is hidden, and Hide only when
 * it is shown. A hide ends by deactivating the object, raising hideEvent and calling the caller's
 * callback.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
	Vector3 startPos;
	TweenCallback callBack;
	Vector3 target;
	public bool fade;
	public Graphic[] graphics;
	public UnityEvent showEvent;
	public UnityEvent hideEvent;
	public float scale = 1;
	public float time = 0.3f;
	public MenuDirection menuDir = MenuDirection.Up;
	bool isHidden = true;
	public Vector2 fadeRange = new Vector2(0, 1);
	public void Init()
	{
		startPos = transform.position;
		target = transform.position;

		switch(menuDir)
		{
			case MenuDirection.Down:
			// For example, scale 1 with menuScale 300 puts the hidden position 300 units below the
			// shown one.
			target -= Vector3.up * scale * MainMenu.Instance.menuScale;
			break;
			
			case MenuDirection.Up:
			target += Vector3.up * scale * MainMenu.Instance.menuScale;
			break;
			
			case MenuDirection.Left:
			target -= Vector3.right * scale * MainMenu.Instance.menuScale;
			break;
			
			case MenuDirection.Right:
			target += Vector3.right * scale * MainMenu.Instance.menuScale;
			break;
		}

		transform.position = target;

		if(fade){
			foreach(Graphic g in graphics)
			{		
				g.color = new Color(g.color.r,g.color.g,g.color.b, fadeRange.x);
			}
		}
	}
	
	public virtual void Show()
	{
		if(!isHidden) return;
		isHidden = false;
		// A hide still under way stops, so its end does not deactivate the menu shown now.
		DOTween.Kill(this);

		gameObject.SetActive(true);

		if(menuDir!=MenuDirection.None)
			transform.DOMove(startPos,time).SetEase(Ease.OutExpo);

		if(fade){
			foreach(Graphic g in graphics)
			{
				DOTween.To(()=>g.color, x=> g.color = x, new Color(g.color.r,g.color.g,g.color.b, fadeRange.y), time);			
			}
		}
		
		showEvent.Invoke();
	}
	
	public virtual void Hide(TweenCallback onCompelete = null)
	{
		if(isHidden) return;
		isHidden = true;

		// Only this Hide's callback is kept; a second Hide during the hide returns early and does
		// not replace it.
		callBack = onCompelete;
		
		bool instant = true;
		if(menuDir!=MenuDirection.None)
		{
			transform.DOMove(target,time).SetEase(Ease.InExpo).OnComplete(OnCompeleted).SetId(this);
			instant = false;
		}

		
		if(fade){
			foreach(Graphic g in graphics)
			{
				// Without a slide, only the first graphic's fade reports completion, so the rest
				// finish at the same time without extra calls.
				if(instant){
				DOTween.To(()=>g.color, x=> g.color = x, new Color(g.color.r,g.color.g,g.color.b, fadeRange.x), time).OnComplete(OnCompeleted).SetId(this);
				instant = false;
				}
				else{
					DOTween.To(()=>g.color, x=> g.color = x, new Color(g.color.r,g.color.g,g.color.b, fadeRange.x), time).SetId(this);
				}
			}
		}

		// With neither a slide nor a fade, the menu hides at once within this call.
		if(instant)
		OnCompeleted();
	}
	
	public void HideSimple()
	{
		Hide();
	}
	
	
	void OnCompeleted()
	{
		// Deactivation happens before the event and the callback, so their handlers already see
		// the menu inactive.
		gameObject.SetActive(false);
		hideEvent.Invoke();
		
		if(callBack!=null)
			callBack();
	}
}
