/*
 * Starts a one-second wait on start, then destroys the GameObject it is attached to.
 */
using UnityEngine;
using System.Collections;

public class Destroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine (DestroyC ());
	}


	IEnumerator DestroyC() {
		yield return new WaitForSeconds(1f);
		Destroy (this.gameObject);
	}
	
}
