/*
 * Floating touch joystick. The first touch that begins on the left half of the screen places the
 * background image at its start point. While that finger moves, the knob offset from the start
 * point is clamped to a third of the background width. That offset becomes `InputDirection` on x
 * and z, divided by 100 and capped at length 1. `newTouch` switches `Update` between searching for
 * a finger and tracking the one held in `presentTouch`.
 */
using UnityEngine;
using UnityEngine.UI;

public class VirtualJoystick : MonoBehaviour {

	private Image bgImage;
	private Image joyStickImage;

	private float halfScreenWidth;

	public Vector3 InputDirection {get; set;}

	private Vector2 m_PreviousMouse;
	/// <summary>
	/// Holds 200 whenever no finger is being tracked.
	/// </summary>
	private int presentTouch = 200;
	private bool newTouch = true;

	public bool touched {get;set;}
	
	// Use this for initialization
	void Start () {
		// `Screen.width` is an int, so this is integer division, for example 1081 gives 540. It is
		// read only once, at start.
		halfScreenWidth = Screen.width / 2;
		bgImage = GetComponent<Image> ();
		joyStickImage = transform.GetChild (0).GetComponent<Image>();
		InputDirection = Vector3.zero;
		touched = false;
		// Both images stay fully transparent until a touch claims the joystick.
		bgImage.color = new Color32(0,0,0,0);
		joyStickImage.color = new Color32(0,0,0,0);
	}
	
	void Update()
	{
		if (newTouch) {
			Touch[] touches = Input.touches;

			for (int i = 1; i <= Input.touchCount; i++) {
				Vector2 fingerPos = touches [i - 1].position;
			
				// Only a touch in its `Began` phase on the left half can claim the joystick. The
				// `break` means the first such touch wins.
				if (fingerPos.x < halfScreenWidth) {
                    if(touches[i - 1].phase == TouchPhase.Began)
                    {
                        presentTouch = touches[i - 1].fingerId;
                        m_PreviousMouse = touches[i - 1].position;
                        touched = true;
                        bgImage.rectTransform.pivot = new Vector2(0.5f,0.5f);
                        bgImage.transform.position = touches[i - 1].position;
                        bgImage.color = Color.white;
                        joyStickImage.color = Color.white;
                        newTouch = false;
                        break;
                    }
                }
			}
		} else {
			Touch[] touches = Input.touches;
			
			for(int i = 1;i <= Input.touchCount;i++)
			{
				if(touches[i - 1].fingerId == presentTouch && touches[i - 1].phase == TouchPhase.Moved)
				{
					// Example: with a background width of 300, the radius is 100, so a finger 150
					// pixels right becomes knob (100, 0) and `InputDirection` (1, 0, 0).
					joyStickImage.rectTransform.anchoredPosition = Vector3.ClampMagnitude(touches [i - 1].position - m_PreviousMouse, bgImage.rectTransform.sizeDelta.x / 3f);
					InputDirection = new Vector3 (joyStickImage.rectTransform.anchoredPosition.x / 100f, 0f, joyStickImage.rectTransform.anchoredPosition.y / 100f);
					
					// With backgrounds wider than 300, the clamped offset can exceed 100, so this
					// caps the length at 1.
					InputDirection = InputDirection.magnitude > 1f ? InputDirection.normalized : InputDirection;
				}
				else if(touches[i - 1].fingerId == presentTouch)
				{
					// `Stationary` frames leave `InputDirection` at its last value. Only `Ended`
					// or `Canceled` resets the joystick and returns to searching.
					if(touches[i - 1].phase == TouchPhase.Ended || touches[i - 1].phase == TouchPhase.Canceled)
					{
						InputDirection = Vector3.zero;
						m_PreviousMouse = touches[i - 1].position;
                        joyStickImage.rectTransform.anchoredPosition = new Vector3(0f, 0f, 0f);
						touched = false;
                        bgImage.color = new Color32(0,0,0,0);
                        joyStickImage.color = new Color32(0,0,0,0);
						newTouch = true;
						presentTouch = 200;
					}
				}
			}
		}
	}
}
