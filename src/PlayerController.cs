/*
 * Drives the player's damage feedback from the Health value. Each frame it records the lowest
 * health in levelManager, slowly regenerates health, fades in a pointer toward the shooter, blurs
 * the camera when health is low, and tints a red overlay. At zero health it marks the level
 * finished. Start must run first to set full health and decide whether blur is used.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class PlayerController : MonoBehaviour {

	public GameObject HealthHUD;
	Color RedBlood;
	float StartTime, HUDLimit, enemyAngle, enemyRawAngle;
	public GameObject leftIndicator;
	public GameObject rightIndicator;
	public GameObject shooter { get; set; }

	int minHealth = 100;
	public LevelManager levelManager;
	public RectTransform Pointer;

	Color alpha;

	BlurOptimized camBlur;

	public int Health { get; set; }
	void Start () {
		ind = 0;
		enemyAngle = 0;

		Health = 100;
		RedBlood = new Color32(255,0,0,0);
		Pointer.localEulerAngles = new Vector3(0,0,0);

		alpha = new Color32(255,0,0,0);


		  	// Below quality level 3 the blur is switched off and camBlur stays null, so every blur
		  	// step in Update is skipped.
		  	if (QualitySettings.GetQualityLevel() < 3)
		{
			Camera.main.GetComponent<BlurOptimized>().enabled = false;

		}
		else{
			Camera.main.GetComponent<BlurOptimized>().enabled = true; 
			camBlur = Camera.main.GetComponent<BlurOptimized>();
			Camera.main.GetComponent<BlurOptimized>().blurIterations = 1;
		}
		
	}
	
	void Update () {

		if (Input.GetKeyUp(KeyCode.B))
		{
			ind++;
		}

		// minHealth starts at 100, so only drops below full health are recorded in levelManager.
		if (Health < minHealth)
		{
			minHealth = Health;
			levelManager.minimumHealth = minHealth;
		}

		Pointer.GetComponent<Image>().color = alpha;

		// The pointer fades toward 0.95 alpha only while a shooter is set and health is below 96;
		// otherwise it fades out.
		if (shooter != null)
		{
		    if (Health < 96)
		    {
		    	alpha.a = Mathf.Lerp (alpha.a, 0.95f, 0.05f);
		    	
		    }
		    else
		    {
		    	alpha.a = Mathf.Lerp (alpha.a, 0f, 0.05f);
		    	
		    }
		    transform.GetChild(0).GetChild(0).LookAt(shooter.transform);
		    Pointer.localEulerAngles = new Vector3(0,0,-transform.GetChild(0).GetChild(0).localEulerAngles.y);
		}
		else
		{
			alpha.a = Mathf.Lerp (alpha.a, 0f, 0.05f);
		}
		if (enemyAngle!=0)
		{
			if (enemyAngle > 220)
			{
				leftIndicator.SetActive(true);
			}
			else
			if (enemyAngle < 120)
			{
				rightIndicator.SetActive(true);
			}
			else
			{
			    leftIndicator.SetActive(false);
				rightIndicator.SetActive(false);
			}
		}

		

		// Below 96 health, each time the countdown goes negative 7 points are restored. For
		// example, 90 becomes 97 and regeneration then stops.
		if (Health < 96) 
		{
			if (StartTime < 0) 
			{
				Health += 7;
				StartTime = 30 * Time.deltaTime;
			}
			StartTime -= Time.deltaTime;
		}


		// Any change in Health, including the regeneration step, restarts the countdown at thirty
		// frames' worth of time at the current frame rate.
		if (prevHealth != Health)
		{
			StartTime = 30 * Time.deltaTime;
		}

		prevHealth = Health;
		if (Health <= 0) 
		{
			levelManager.finished = true;
		}

		if (camBlur!=null && (Health < 80)) 
		{
			camBlur.enabled = true;
			// The blur size eases toward Health / 100, so at 50 health it moves toward 0.5.
			camBlur.blurSize = Mathf.Lerp(camBlur.blurSize, Health / 100f, 0.2f);
		}
		else
			if (camBlur!=null)
		{
			camBlur.enabled = false;
		}
		// The overlay's alpha rises as health falls. At 30 health it is 0.7, and at 20 or below it
		// is held at 0.8.
		HUDLimit = Mathf.Clamp(1 - Health / 100f, 0f, 0.8f);
		RedBlood.a = HUDLimit;
		HealthHUD.GetComponent<Image>().color = RedBlood;

		if (camBlur!=null)
		{
			Camera.main.GetComponent<BlurOptimized>().blurSize = camBlur.blurSize;
			Camera.main.GetComponent<BlurOptimized>().enabled = camBlur.enabled;
		}
	
	}
	int ind = 0;
	float prevHealth;


}
