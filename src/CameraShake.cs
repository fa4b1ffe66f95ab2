/*
 * Jitters the main camera's local x and z once this object starts, with strength falling off with
 * the object's distance from the camera. It then eases the camera back to (0, 1.8, 0).
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	private GameObject cameraShake;
	private float shake = 1.0f;
	private float shakeAmount;
	private float decreaseFactor = 2.4f;
    private Vector3 tempTrans;
    // Use this for initialization
    void Start () {
        cameraShake = Camera.main.gameObject;
        // At distance 100 the amount is (500-100)×0.0005 = 0.2. Beyond 500 units it becomes
        // negative.
        shakeAmount = (500 - Vector3.Distance(transform.position,cameraShake.transform.position))*0.0005f;
    }
	
	// Update is called once per frame
	void Update () {
		if(shake>0){
			tempTrans = Random.insideUnitSphere * shakeAmount;
			cameraShake.transform.localPosition = new Vector3(tempTrans.x,1.8f,tempTrans.z);
			// shake starts at 1 and drops 2.4 per second, so the jitter lasts about 0.42 seconds.
			shake -= Time.deltaTime * decreaseFactor;
			shakeAmount -= 0.006f;
		}else {
			shake = 0.0f;
			cameraShake.transform.localPosition = Vector3.Lerp(cameraShake.transform.localPosition,new Vector3(0,1.8f,0),0.2f);
		}
	}
}
