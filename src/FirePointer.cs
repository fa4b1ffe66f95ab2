/*
 * Tracks a UI fire button. Pressing or dragging sets FirePointerDown and releasing clears it. With
 * six unlocked guns and a weapon other than 1, press and release also raise ShootDown or ShootUp,
 * depending on feedBack's bow flags.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FirePointer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {

	public bool FirePointerDown { get; set;}
    public bool ShootDown {get;set;}
    public bool ShootUp {get;set;}
	public Raycast feedBack;
	void Start(){
		ShootDown = false;
        ShootUp = false;
		FirePointerDown = false;
	}
    
    public void OnDrag(PointerEventData eventData)
    {
        FirePointerDown = true;
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
		FirePointerDown = true;
        // Apart from Start, this class only sets ShootDown and ShootUp to true and never clears
        // them.
        if(feedBack.bowDoneShoot && feedBack.WeaponNo != 1 && feedBack.unlockedGunsNo == 6) {
            ShootDown = true;
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
		FirePointerDown = false;
        if(feedBack.bowCanShoot && feedBack.WeaponNo != 1 && feedBack.unlockedGunsNo == 6) {
            ShootUp = true;
        }
    }
	
}
