/*
 * While `canShoot` is true, draws a two-point beam 99 units forward along this object's forward
 * axis each frame. It also casts a 100-unit ray and subtracts 10 from `Health` on a
 * `Player`-tagged hit every frame the ray stays on it. Once `canShoot` is false, it stops this
 * object's particle system and the parent's audio each frame. It reports `CreateKillCount(4, 10)`
 * to `LevelManager` a single time, guarded by `killCount`.
 */
using UnityEngine;

[RequireComponent (typeof (LineRenderer))]
public class LaserDraw : MonoBehaviour{
  
	private RaycastHit hit;
	private LineRenderer line;
	public Material lineMaterial;
	public bool canShoot{ get; set; } 
	private LevelManager levelmanager;
	bool killCount = true;

	void Start(){
		canShoot = true;
		line = GetComponent<LineRenderer> ();
		line.GetComponent<Renderer>().material = lineMaterial;
		line.startWidth = 1f;
		line.endWidth = 2.5f;
		// `LevelManager` is found by object name once, here, and used in `Update` after `canShoot`
		// turns false.
		levelmanager = GameObject.Find ("LevelManager").GetComponent<LevelManager>();
	}
   
	void Update (){
		if (canShoot) {
			
			Ray ray = new Ray (transform.position, transform.forward);
			Vector3[] positions = new Vector3[2];

			positions [0] = transform.position;
			positions [1] = ray.GetPoint (99);

			line.numPositions = positions.Length;   
			line.SetPosition (0, transform.position);
			line.SetPosition (1, ray.GetPoint (99));
		
			if (Physics.Raycast (ray, out hit, 100)) {
				if (hit.transform.gameObject.tag == "Player") {
					hit.transform.GetComponent<PlayerController>().Health -= 10;
				}    
			}
		} else {
			transform.GetComponent<ParticleSystem> ().Stop ();
			transform.parent.GetComponent<AudioSource> ().Stop ();
			if (killCount) {
				levelmanager.CreateKillCount (4, 10);
				killCount = false;
			}
		}

		}
}
