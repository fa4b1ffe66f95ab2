/*
 * Bobs the object along local y at a per-instance random speed of 0.01 to 0.05 units per fixed
 * step. It heads up toward 4 until it passes 3, then down toward -1 until it drops below 0. The
 * targets lie past the turning points, so `MoveTowards` never stops short of a flip.
 */
using UnityEngine;

public class LaserMoveScript : MonoBehaviour 
{
	float speed;
	Vector3 currentPosition;
	bool moveUp;
	
	// Use this for initialization
	void Start () 
	{
		moveUp = true;
		speed = Random.Range (0.01f, 0.05f);
	}
	
	void FixedUpdate()
	{
		if (transform.localPosition.y > 3f)
		{
			moveUp = false;
		}
	
		if (transform.localPosition.y < 0f)
		{
			moveUp = true;
		}
		
		if(moveUp)
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(transform.localPosition.x,4, transform.localPosition.z), speed);
		}
		
		if(!moveUp)
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(transform.localPosition.x,-1, transform.localPosition.z), speed);
		}
	}
}
