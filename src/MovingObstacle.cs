using UnityEngine;

/// <summary>
/// Obstacle sliding along local x between two points and killing the player on contact.
/// </summary>
public class MovingObstacle : MonoBehaviour {
	//--Vector points for obstacle
	public Transform firstPoint;
	public Transform finishPoint;
	//--
	bool moveDirection;
	//--Start is called after the Awake()
	void Start () {
		// Unlike the saw, it starts heading to finishPoint.
		moveDirection = false;
	}
	//--
	//--Update is called every frame
	void Update () {
		// Only x is interpolated; y and z keep their current values.
		if (moveDirection)
			transform.localPosition = Vector3.Lerp (transform.localPosition, new Vector3 (firstPoint.localPosition.x, transform.localPosition.y,transform.localPosition.z), 0.02f);
		else
			transform.localPosition = Vector3.Lerp (transform.localPosition, new Vector3 (finishPoint.localPosition.x, transform.localPosition.y,transform.localPosition.z), 0.02f);
	}
	//--
	//--Change obstacle movemet direction when it hits colliders
	void OnTriggerEnter(Collider col){
		// Direction flips only on the end point colliders; the player check below runs on every
		// trigger entry.
		if (col.transform == finishPoint || col.transform == firstPoint) {
			if (moveDirection)
				moveDirection = false;
			else
				moveDirection = true;
		}
		if (col.tag == "Player") {
			// 1000 damage is meant to kill the player outright.
			col.transform.GetComponent<PlayerController>().Health-=1000;
		}

	}
	//--
}
