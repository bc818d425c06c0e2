/*
 * Shows the ending picture and plays the love music for the chosen animal, then loads the Menu
 * scene after 5 seconds for "Tartaruga" or 11 seconds otherwise.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FinalSceneManager : MonoBehaviour {
	/// <summary>
	/// Static, so other code must set it before this scene's Start copies it into the AudioSource.
	/// </summary>
	public static AudioClip loveMusic;
	
	public Sprite turtlesLoveImage;
	public Sprite slothsLoveImage;
	// Use this for initialization
	void Start () {
		if (GameManager.TipoAnimale.Equals ("Tartaruga")) {
			GetComponentInChildren<Image>().sprite=turtlesLoveImage;
		} else
			GetComponentInChildren<Image>().sprite=slothsLoveImage;

		GetComponent<AudioSource> ().clip = loveMusic;
		GetComponent<AudioSource>().Play ();
		StartCoroutine (reloadGame ());
	}

	public IEnumerator reloadGame() {
		if(GameManager.TipoAnimale.Equals("Tartaruga"))
			yield return new WaitForSeconds (5);
		else
			yield return new WaitForSeconds (11);
		Application.LoadLevel ("Menu");
	}
}
