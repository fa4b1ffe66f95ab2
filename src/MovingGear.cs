using UnityEngine;

public class MovingGear : MonoBehaviour {
	//--Vector points for saw's movement
	public Transform firstPoint;
	public Transform finishPoint;
	bool moveDirection;
	//--
	//--Start is called after the Awake()
	void Start () {
		// Starts heading toward firstPoint.
		moveDirection = true;
	}
	//--
	//--Update is called every frame
	void Update () {
		// Lerp by 2% of the remaining gap each frame, so the saw slows near a point and depends on
		// the trigger there to turn it around; a point without a trigger collider would stall it.
		if (moveDirection)
			transform.position = Vector3.Lerp (transform.position, firstPoint.position, 0.02f);
		else
			transform.position = Vector3.Lerp (transform.position, finishPoint.position, 0.02f);
	}
	//--
	//--Change saw movemet direction when it hits colliders
	void OnTriggerEnter(Collider col){
		// Only the two end points flip direction; other triggers are ignored.
		if (col.transform == finishPoint || col.transform == firstPoint) {
			if (moveDirection)
				moveDirection = false;
			else
				moveDirection = true;
		}
	}
	//--
}
