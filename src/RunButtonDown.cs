/*
 * Reports `isRunnning` true while the UI element is pressed or dragged, and false on release. When
 * `LevelManager.autoSprint` is set, release is ignored and `Update` forces it true every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RunButtonDown : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler 
{
	public bool isRunnning {get; set;}
	
	public void OnDrag(PointerEventData eventData)
    {
        isRunnning = true;
    }
	
    public virtual void OnPointerDown(PointerEventData eventData)
    {
        isRunnning = true;
    }
    
    public virtual void OnPointerUp(PointerEventData eventData)
    {
        if(!LevelManager.autoSprint)
        	isRunnning = false;
    }
    
    void Update()
    {
        if(LevelManager.autoSprint)
        	isRunnning = true;
    }
}
