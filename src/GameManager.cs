/*
 * Runs the round loop of the button-reaction race. Start spawns two to four players from the
 * static Animal prefab, and DownCounter shows a 3-2-1 countdown before starting the endless
 * SetGameTime loop. Each round draws a random button, plays its sound, shows its icon and keeps
 * the input window open while StartBool is true, with entries collected in the shared static
 * ArrayInput. Update closes the round when every player has an entry, or when the window ends,
 * after padding misses with value 5. It then hands the list to the Tartaruga or Bradipo winner
 * rule, which moves the winner forward and grants a bonus after three straight wins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	//Controllo lato Giocatori
	//-------------------------------------

	public static	int NPlayers;								//Numero di Player
	/// <summary>
	/// Compared with "Tartaruga" to choose the winner rule; any other value, null included, gets
	/// the Bradipo rule.
	/// </summary>
	public static	string TipoAnimale;							//Tipo animale scelto
	public static	string BtnPress;							//Tasto premuto dal Player
	/// <summary>
	/// Static fields like this prefab, the clips and the button sprites are not filled from the
	/// Inspector, so other code must set them before this scene's Start runs.
	/// </summary>
	public static GameObject Animal;							//Animale che interpreta il Player
	private		GameObject Player1;								//1 Player
	private		GameObject Player2;								//2 Player
	private		GameObject Player3;								//3 Player
	private		GameObject Player4;								//4 Player
	private 	bool IsIn;										//Variabile globale per poter switchare direttamente al calcola vincitore
	/// <summary>
	/// False only between the end of an input window and the next Update, which uses it to evaluate
	/// that round once; it starts true, so nothing is evaluated before the first window closes.
	/// </summary>
	private bool InControlPlayer =true;

	//Controllo lato gestione tempo tra una richiesta e l'altra
	//-------------------------------------

	private bool StartBool;										//Variabile booleana che mi permette di espulsare chi non ha premuto in tempo
	GameObject[] PlayerElements;								//Array di player di utility
	public static float OffsetTime;								//Variabile statica che tiene conto dell'istante di inizio
	

	//Controllo dello sfondo
	//-------------------------------------
	
	public GameObject Star;										//Per i player per evidenziare le stelle durante il power up
	public Canvas CanvasTimer;									//Timer che viene fatto comparire a inizio turno --> 3,2,1
	public Sprite Sprite3;	public Sprite Sprite2;	public Sprite Sprite1;

	//Controllo posizione player
	//-------------------------------------

	public static	List<InputObj> ArrayInput = new List<InputObj>();		//Array che tiene traccia di chi ha premuto
	/// <summary>
	/// TextPLayer5 is both the fifth position sprite, shown for a miss, and the blank used for the
	/// button box and position boxes between rounds.
	/// </summary>
	public Sprite TextPLayer1,TextPLayer2,TextPLayer3,TextPLayer4,TextPLayer5;
	public SpriteRenderer BtnBox,TextPLayer1Renderer,TextPLayer2Renderer,TextPLayer3Renderer,TextPLayer4Renderer;
	/// <summary>
	/// Holds one entry per round that had a winner; only the last three entries are compared for
	/// the bonus streak.
	/// </summary>
	List<InputObj> RoundWinnerList = new List<InputObj>();
	Sprite[] Positions = new Sprite[5];
	
	//Bottoni
	//-------------------------------------

	public static	Sprite BottoneA,BottoneB,BottoneX,BottoneY;
	/// <summary>
	/// Each round draws one of these letters; both switches in SetGameTime map the same four
	/// letters to a sound and an icon, so a new letter needs a case in each.
	/// </summary>
	string[] expectedButtons = new string[] { "A", "B", "X", "Y" };

	//Costanti di gioco
	//-------------------------------------
	public static	float Delay=3f;											//Delay per il turno
	string[] PlayerNames = new string[]{"Player1","Player2","Player3","Player4"};

	//Controllo audio
	public AudioSource backgroundAudioSource, sfxAudioSource;
	public static AudioClip BackGroundClip;
	public static AudioClip Verso1, Verso2, Verso3, Verso4, Verso5;
	public static GameObject BackGround;
	public static GameObject AnimalGirl;
	

	void Start() {
		// Indexed by a position value minus one, so values 1 to 5 map here and the miss value 5
		// shows TextPLayer5.
		Positions = new Sprite[]{TextPLayer1,TextPLayer2,TextPLayer3,TextPLayer4,TextPLayer5};
		Instantiate (BackGround, new Vector3 (1.3f, 0, 0), Quaternion.identity);
		Instantiate (AnimalGirl, new Vector3 (0, 0, 0), Quaternion.identity);
		// Only 2, 3 or 4 spawn players; other counts leave the player fields null. Slots sit 2.25
		// apart at y -3.5: two players take x 0.25 and 2.5, three add -2.25 on the left, and four
		// also add 4.75 on the right.
		switch(NPlayers)
		{

			case 2 : 
				// Each player gets its number, its name, a reference to its own object, its
				// animation setup and a tag equal to its name.
				Player1 = Instantiate(Animal, new Vector3(0.25f, -3.5f, 0), Quaternion.identity) as GameObject;
				Player1.GetComponent<PlayerController>().NumeroPlayer = 1;
				Player1.GetComponent<PlayerController>().PlayerName = "Player1";
				Player1.GetComponent<PlayerController>().Element = Player1;
				Player1.GetComponent<PlayerController>().SetAnim();
				Player1.tag = "Player1";
				
				Player2 = Instantiate(Animal, new Vector3(2.5f, -3.5f, 0), Quaternion.identity) as GameObject;
				Player2.GetComponent<PlayerController>().NumeroPlayer = 2;
				Player2.GetComponent<PlayerController>().PlayerName = "Player2";
				Player2.GetComponent<PlayerController>().Element = Player2;
				Player2.GetComponent<PlayerController>().SetAnim();
				Player2.tag = "Player2";
				
				PlayerElements = new GameObject[]{Player1,Player2};
				break;

			case 3 :
				Player1 = Instantiate(Animal, new Vector3(-2.25f, -3.5f, 0), Quaternion.identity) as GameObject;
				Player1.GetComponent<PlayerController>().NumeroPlayer = 1;
				Player1.GetComponent<PlayerController>().PlayerName = "Player1";
				Player1.GetComponent<PlayerController>().Element = Player1;
				Player1.GetComponent<PlayerController>().SetAnim();
				Player1.tag = "Player1";
				
				Player2 = Instantiate(Animal, new Vector3(0.25f, -3.5f, 0), Quaternion.identity) as GameObject;
				Player2.GetComponent<PlayerController>().NumeroPlayer = 2;
				Player2.GetComponent<PlayerController>().PlayerName = "Player2";
				Player2.GetComponent<PlayerController>().Element = Player2;
				Player2.GetComponent<PlayerController>().SetAnim();
				Player2.tag = "Player2";
				
				Player3 = Instantiate(Animal, new Vector3(2.5f, -3.5f, 0), Quaternion.identity) as GameObject;
				Player3.GetComponent<PlayerController>().NumeroPlayer = 3;
				Player3.GetComponent<PlayerController>().PlayerName = "Player3";
				Player3.GetComponent<PlayerController>().Element = Player3;
				Player3.GetComponent<PlayerController>().SetAnim();
				Player3.tag = "Player3";
				
				PlayerElements = new GameObject[]{Player1,Player2,Player3};
				break;

			case 4 :
				Player1 = Instantiate(Animal, new Vector3(-2.25f, -3.5f, 0), Quaternion.identity) as GameObject;
				Player1.GetComponent<PlayerController>().NumeroPlayer = 1;
				Player1.GetComponent<PlayerController>().PlayerName = "Player1";
				Player1.GetComponent<PlayerController>().Element = Player1;
				Player1.GetComponent<PlayerController>().SetAnim();
				Player1.tag = "Player1";
				
				Player2 = Instantiate(Animal, new Vector3(0.25f, -3.5f, 0), Quaternion.identity) as GameObject;
				Player2.GetComponent<PlayerController>().NumeroPlayer = 2;
				Player2.GetComponent<PlayerController>().PlayerName = "Player2";
				Player2.GetComponent<PlayerController>().Element = Player2;
				Player2.GetComponent<PlayerController>().SetAnim();
				Player2.tag = "Player2";
				
				Player3 = Instantiate(Animal, new Vector3(2.5f, -3.5f, 0), Quaternion.identity) as GameObject;
				Player3.GetComponent<PlayerController>().NumeroPlayer = 3;
				Player3.GetComponent<PlayerController>().PlayerName = "Player3";
				Player3.GetComponent<PlayerController>().Element = Player3;
				Player3.GetComponent<PlayerController>().SetAnim();
				Player3.tag = "Player3";

				Player4 = Instantiate(Animal, new Vector3(4.75f, -3.5f, 0), Quaternion.identity) as GameObject;
				Player4.GetComponent<PlayerController>().NumeroPlayer = 4;
				Player4.GetComponent<PlayerController>().PlayerName = "Player4";
				Player4.GetComponent<PlayerController>().Element = Player4;
				Player4.GetComponent<PlayerController>().SetAnim();
				Player4.tag = "Player4";
				
				PlayerElements = new GameObject[]{Player1,Player2,Player3,Player4};
			break;
		}
		backgroundAudioSource.clip = BackGroundClip;
		backgroundAudioSource.Play ();
		// The music starts with the countdown, and the round loop starts only after DownCounter
		// finishes.
		StartCoroutine(DownCounter());
	}
	
	private string BtnToPress() {
		// Random.Range with int arguments excludes the upper bound, so i is 0 to 3 and every
		// letter can be drawn.
		int i=UnityEngine.Random.Range(0,expectedButtons.Length);
		Debug.Log (expectedButtons [i]);
		return expectedButtons [i];
	}


	/// <summary>
	/// Shows 3, 2 and 1 for one second each, then hides the image and starts the round loop, so the
	/// first input window opens three seconds after Start.
	/// </summary>
	IEnumerator DownCounter() {
		CanvasTimer.GetComponentInChildren<Image> ().sprite = Sprite3;
		yield return new WaitForSeconds (1);
		CanvasTimer.GetComponentInChildren<Image> ().sprite = Sprite2;
		yield return new WaitForSeconds (1);
		CanvasTimer.GetComponentInChildren<Image> ().sprite = Sprite1;
		yield return new WaitForSeconds (1);
		CanvasTimer.GetComponentInChildren<Image> ().enabled = false;
		BtnPress = BtnToPress();
		OffsetTime = Time.time;
		StartBool = true;
		Debug.Log ("premi");
		StartCoroutine(SetGameTime());
	}


	/// <summary>
	/// Tartaruga rule: the position boxes follow ArrayInput order, and the earliest entry that is
	/// not a miss wins the round.
	/// </summary>
	void WinnerFinderTartaruga(){

		// Each entry's Value must be 1 to 5 for this index; box 1 shows entry 0, box 2 shows entry
		// 1, and so on.
		TextPLayer1Renderer.sprite = Positions [ArrayInput [0].Value-1];
		TextPLayer2Renderer.sprite = Positions [ArrayInput [1].Value-1];
		if(NPlayers==3)
			TextPLayer3Renderer.sprite = Positions [ArrayInput [2].Value-1];
		if(NPlayers==4) {
			TextPLayer3Renderer.sprite = Positions [ArrayInput [2].Value-1];
			TextPLayer4Renderer.sprite = Positions [ArrayInput [3].Value-1];
		}

		// If every entry is a miss, the loop never changes winner, so it keeps entry 0's value of
		// 5. That exceeds NPlayers (at most 4 in the counts Start handles), so nobody steps
		// forward. Otherwise winner becomes the first non-miss index.
		int winner = ArrayInput [0].Value;
		Debug.Log(ArrayInput.Count);

		for (int y =0; y < NPlayers;y ++) {
			if(ArrayInput[y].Value != 5) {
				winner = y;
				break;
			}
		}
		if(winner <= NPlayers) {
			ArrayInput [winner].PlayerInputObj.GetComponent<PlayerController>().stepForward ();

			RoundWinnerList.Add (ArrayInput [winner]);
			//3 volte
			if (RoundWinnerList.Count > 2 &&
				RoundWinnerList [RoundWinnerList.Count - 1].Name == RoundWinnerList [RoundWinnerList.Count - 2].Name &&
				RoundWinnerList [RoundWinnerList.Count - 1].Name == RoundWinnerList [RoundWinnerList.Count - 3].Name) {
				// Example: three wins in a row by Player1 give a bonus on the third. That entry is
				// then replaced by a placeholder named "a", so a fourth win does not fire the
				// bonus again, and the next bonus needs three more wins in a row.
				RoundWinnerList [RoundWinnerList.Count - 1] = new InputObj{ Name = "a" };
				ArrayInput [winner].PlayerInputObj.GetComponent<PlayerController> ().BonusAttack = true;

				GameObject instance;
				// The star spawns 0.5 units above the winner and is parented to it so it follows
				// the player; sortingOrder 2 draws it over lower-ordered sprites.
				instance = Instantiate (Star, ArrayInput [winner].PlayerInputObj.transform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
				instance.transform.parent = ArrayInput [winner].PlayerInputObj.transform;
				instance.GetComponent<SpriteRenderer> ().sortingOrder = 2;

			}
		}

		IsIn = false;
	}

	/// <summary>
	/// Bradipo rule: the boxes are filled in reverse, so box 1 shows the last entry, and the winner
	/// is the last entry that is not a miss.
	/// </summary>
	void WinnerFinderBradipo(){

		Debug.Log ("Bradipo");

		// Branches on ArrayInput.Count, which equals NPlayers on both paths from Update because
		// missing players are padded before the call.
		if (ArrayInput.Count == 2) {
			TextPLayer1Renderer.sprite = Positions[ArrayInput [1].Value-1];
			TextPLayer2Renderer.sprite = Positions[ArrayInput [0].Value-1];
		} 
		if (ArrayInput.Count == 3) {
			TextPLayer1Renderer.sprite = Positions[ArrayInput [2].Value-1];
			TextPLayer2Renderer.sprite = Positions[ArrayInput [1].Value-1];
			TextPLayer3Renderer.sprite = Positions[ArrayInput [0].Value-1];
		}
		if (ArrayInput.Count == 4) {
			TextPLayer1Renderer.sprite = Positions[ArrayInput [3].Value-1];
			TextPLayer2Renderer.sprite = Positions[ArrayInput [2].Value-1];
			TextPLayer3Renderer.sprite = Positions[ArrayInput [1].Value-1];
			TextPLayer4Renderer.sprite = Positions[ArrayInput [0].Value-1];
		}

		// Scans from the end so the latest non-miss entry is picked; when all are misses nobody
		// climbs.
		int winner = ArrayInput.Count;

		for (int y = ArrayInput.Count-1; y > -1 ; y--) {
			if(ArrayInput[y].Value != 5) {
				winner = y;
				break;
			}
		}

		if(winner < ArrayInput.Count) {
			Debug.Log (winner);
			Debug.Log ("aaaa");
			ArrayInput [winner].PlayerInputObj.GetComponent<PlayerController>().stepForward ();

			RoundWinnerList.Add (ArrayInput [winner]);
			//3 volte
			if (RoundWinnerList.Count > 2 &&
			    RoundWinnerList [RoundWinnerList.Count - 1].Name == RoundWinnerList [RoundWinnerList.Count - 2].Name &&
			    RoundWinnerList [RoundWinnerList.Count - 1].Name == RoundWinnerList [RoundWinnerList.Count - 3].Name) {
				// Same three-win streak and placeholder reset as in the Tartaruga rule.
				RoundWinnerList [RoundWinnerList.Count - 1] = new InputObj{ Name = "a" };
				ArrayInput [winner].PlayerInputObj.GetComponent<PlayerController> ().BonusAttack = true;
				
				GameObject instance;
				instance = Instantiate (Star, ArrayInput [winner].PlayerInputObj.transform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
				instance.transform.parent = ArrayInput [winner].PlayerInputObj.transform;
				instance.GetComponent<SpriteRenderer> ().sortingOrder = 2;
				
			}
		}
		IsIn = false;
	}

	/// <summary>
	/// Called from Update only after StartBool has been cleared, once the list holds an entry for
	/// every player.
	/// </summary>
	private void ControllerPlayerInput() {

		if (TipoAnimale == "Tartaruga")
			WinnerFinderTartaruga ();
		else
			WinnerFinderBradipo ();
	}
	
	
	/// <summary>
	/// Each pass is one three-second round. At 0 s the list is cleared, the window opens, a button
	/// is drawn and its sound plays; at 0.5 s the icon appears; at 2 s the window closes and Update
	/// evaluates; at 3 s the position boxes are blanked and the loop repeats.
	/// </summary>
	private IEnumerator SetGameTime() {
		
		while (true) {
			// Cleared at the start of each round, so entries from the previous round never count
			// toward this round's total.
			ArrayInput.Clear();
			StartBool = true;
			Debug.Log ("premiiiiiiii!!!!");
			OffsetTime = Time.time;
			BtnPress = BtnToPress ();

			switch (BtnPress) {
			
			case "A":
				sfxAudioSource.clip = Verso1;
				break;
				
			case "B":
				sfxAudioSource.clip = Verso2;
				break;
				
			case "X":
				sfxAudioSource.clip = Verso3;
				break;
				
			case "Y":
				sfxAudioSource.clip = Verso4;
				break;
				
			}

			sfxAudioSource.Play ();
			
			// Resets input only on the players that were spawned for this count; counts other than
			// 2 to 4 reset nobody.
			switch (NPlayers) {
			case 2:
				Player1.GetComponent<PlayerController> ().InputDoneFalse();
				Player2.GetComponent<PlayerController> ().InputDoneFalse();
				break;
			
			case 3:
				Player1.GetComponent<PlayerController> ().InputDoneFalse();
				Player2.GetComponent<PlayerController> ().InputDoneFalse();
				Player3.GetComponent<PlayerController> ().InputDoneFalse();
				PlayerElements = new GameObject[]{Player1,Player2,Player3};
				break;

			case 4:
				Player1.GetComponent<PlayerController> ().InputDoneFalse();
				Player2.GetComponent<PlayerController> ().InputDoneFalse();
				Player3.GetComponent<PlayerController> ().InputDoneFalse();
				Player4.GetComponent<PlayerController> ().InputDoneFalse();
				PlayerElements = new GameObject[]{Player1,Player2,Player3,Player4};
				break;

			}



			yield return new WaitForSeconds (0.5f);
			
			switch (BtnPress) {
			
			case "A":
				BtnBox.sprite=BottoneA;
				break;
				
			case "B":
				BtnBox.sprite=BottoneB;			
				break;
				
			case "X":
				BtnBox.sprite=BottoneX;
				break;
				
			case "Y":
				BtnBox.sprite=BottoneY;
				break;
				
			}
			yield return new WaitForSeconds (1.5f);

			// Clearing both flags lets Update pad any missing players on its next frame. If
			// everyone already answered, Update only sets InControlPlayer back and does not
			// evaluate a second time.
			StartBool = false;
			InControlPlayer = false;
			Debug.Log ("Fermo");
			// The button box is blanked at once, while the position boxes keep showing results for
			// one more second.
			BtnBox.sprite = TextPLayer5;
			yield return new WaitForSeconds (1);
			TextPLayer1Renderer.sprite = TextPLayer5;
			TextPLayer2Renderer.sprite = TextPLayer5;
			TextPLayer3Renderer.sprite = TextPLayer5;
			TextPLayer4Renderer.sprite = TextPLayer5;
		}
	}

	void Update() {
		// A round closes in one of two ways: every player answers while the window is open, or the
		// window ends with some players missing.
		if (StartBool) {
			if (ArrayInput.Count == NPlayers) {
				Debug.Log ("1");
				StartBool = false;
				InControlPlayer = true;
				ControllerPlayerInput ();
				
			}
		} else if(!InControlPlayer) {
			InControlPlayer=true;
			if(ArrayInput.Count < NPlayers) {
				Debug.Log ("0");
				// Adds NPlayers minus Count miss entries; for example, 4 players with 1 answer get
				// 3 entries of value 5, which show TextPLayer5 and are skipped by both winner
				// rules.
				for (int i = ArrayInput.Count, j = NPlayers; j > i; j--) {
					Debug.Log ("R");
					ArrayInput.Add (new InputObj {  Value = 5 });
				}
				ControllerPlayerInput();
			}
		}
	}


}
