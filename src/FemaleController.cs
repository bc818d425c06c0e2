/*
 * Walks a character back and forth along x between xCoord1 and xCoord2, pausing three seconds and
 * turning around at each end while toggling the Animator's Walk flag.
 */
using UnityEngine;
using System.Collections;

public class FemaleController : MonoBehaviour {

	public float xCoord1;
	public float xCoord2;
	public float speed;
	bool walk;
	Animator animator;
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();
		transform.position = new Vector3 (xCoord1, 2.2f, transform.position.z);
		transform.Rotate (new Vector3 (0, 180, 0));
		walk = false;
		StartCoroutine (wait ());
	}
	
	// Update is called once per frame
	void Update () {
		if (walk) {
			transform.Translate (-Vector3.right * Time.deltaTime * speed);
			// Leaving either bound stops the walk, so the object has to start within [xCoord1,
			// xCoord2]; the 180-degree turn reverses the local left direction used by Translate.
			if (transform.position.x > xCoord2 || transform.position.x < xCoord1) {
				walk = false;
				animator.SetBool ("Walk", false);
				transform.Rotate (new Vector3 (0, 180, 0));
				StartCoroutine (wait ());
			}
		}
	}

	public IEnumerator wait(){
		yield return new WaitForSeconds (3);
		// This single step moves the object back inside the bounds after a turn, so the check in
		// Update does not stop it again on its first frame.
		transform.Translate (-Vector3.right * Time.deltaTime * speed);
		walk = true;
		animator.SetBool ("Walk", true);
	}
}
