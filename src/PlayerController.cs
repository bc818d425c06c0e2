/*
 * Handles one player's buttons and stepping during play. Update reads this player's buttons, whose
 * names are built from NumeroPlayer. With BonusAttack on and L held, A, B, Y or X sends a Wave or
 * Roar at the object tagged Player1, Player2, Player3 or Player4, pushing it back one unit and one
 * step. Otherwise a press inside GameManager's timing window is logged once into
 * GameManager.ArrayInput, and no more are logged until InputDoneFalse is called. stepForward runs
 * the movement coroutine, which counts steps and loads WinScene at nine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class PlayerController : MonoBehaviour
{

    public bool BonusAttack = false;
    public int stepCounter = 0;
    public float yStep;
    public int frameCounter;
    /// <summary>
    /// Prefix of this player's input names (with 2, buttons are read as "2P_A") and the value given
    /// to the Animator's Color parameter.
    /// </summary>
    public int NumeroPlayer = 0;
    /// <summary>
    /// Set by the first logged press; blocks further entries until InputDoneFalse clears it.
    /// </summary>
    private bool InputDone = false;
    public string PlayerName;
    public GameObject Element;
    private bool IDone = false;
    private Animator Anim;
    private bool BtnLPressed;
    private bool isMoving;
    private float xAxis;
    private float superCounter = 0.0f;
	public GameObject Wave;
	public GameObject Roar;
	/// <summary>
	/// Buttons polled each frame; each is also compared with GameManager.BtnPress.
	/// </summary>
	string[] expectedButtons = new string[]{"A","B","X","Y"};
    private GameObject Bonus;

    void Start()
    {
	
    }

    /// <summary>
    /// Must run before stepForward, because movement uses Anim and Start does not assign it.
    /// </summary>
    public void SetAnim()
    {
        Anim = GetComponent<Animator>();
        Anim.SetInteger("Color", NumeroPlayer);
    }


	void Update()
	{
        //Input Charge Attack 
		if (BonusAttack) {
			// Pressing L arms the attack only while BonusAttack is true; letting it go always disarms it.
			if(Input.GetButtonDown(NumeroPlayer+"P_L")) {
				BtnLPressed = true;
		    }
		}
		if (Input.GetButtonUp (NumeroPlayer + "P_L")) {
			BtnLPressed = false;
		}

		for (int i = 0; i < expectedButtons.Length; i++) {
			if (Input.GetButtonDown (NumeroPlayer + "P_" + expectedButtons [i])) {
					// While L is held during a bonus, a face button becomes an attack and is not
					// logged as an ordinary press.
					if (BtnLPressed && BonusAttack) {
						switch (expectedButtons [i]) {
						// A targets Player1, B Player2, Y Player3 and X Player4; Wave is used for
						// Tartaruga, Roar for any other animal.
						case "A":
                            if (GameManager.TipoAnimale == "Tartaruga")
                            {
								// Clearing BonusAttack first makes the attack single use until
								// something sets it again.
								BonusAttack = false;
								Bonus = Instantiate (Wave, GameObject.FindGameObjectWithTag ("Player1").transform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
								GameObject player = GameObject.FindGameObjectWithTag ("Player1");
								// Pushes the target back one unit and one step, so it needs one
								// more step to reach nine.
								player.transform.position -= new Vector3 (0, 1, 0);
								player.GetComponent<PlayerController> ().stepCounter--;

							} else {
								BonusAttack = false;
								Bonus = Instantiate (Roar, GameObject.FindGameObjectWithTag ("Player1").transform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
								GameObject player = GameObject.FindGameObjectWithTag ("Player1");
								player.transform.position -= new Vector3 (0, 1, 0);
								player.GetComponent<PlayerController> ().stepCounter--;

							}
							break;
						case "B":
                            if (GameManager.TipoAnimale == "Tartaruga")
                            {
								BonusAttack = false;
								Bonus = Instantiate (Wave, GameObject.FindGameObjectWithTag ("Player2").transform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
								GameObject player = GameObject.FindGameObjectWithTag ("Player2");
								player.transform.position -= new Vector3 (0, 1, 0);
								player.GetComponent<PlayerController> ().stepCounter--;

							} else {
								BonusAttack = false;
								Bonus = Instantiate (Roar, GameObject.FindGameObjectWithTag ("Player2").transform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
								GameObject player = GameObject.FindGameObjectWithTag ("Player2");
								player.transform.position -= new Vector3 (0, 1, 0);
								player.GetComponent<PlayerController> ().stepCounter--;

							}
							break;
						case "Y":
                            if (GameManager.TipoAnimale == "Tartaruga")
                            {
								BonusAttack = false;
								Bonus = Instantiate (Wave, GameObject.FindGameObjectWithTag ("Player3").transform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
								GameObject player = GameObject.FindGameObjectWithTag ("Player3");
								player.transform.position -= new Vector3 (0, 1, 0);
								player.GetComponent<PlayerController> ().stepCounter--;

							} else {
								BonusAttack = false;
								Bonus = Instantiate (Roar, GameObject.FindGameObjectWithTag ("Player3").transform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
								GameObject player = GameObject.FindGameObjectWithTag ("Player3");
								player.transform.position -= new Vector3 (0, 1, 0);
								player.GetComponent<PlayerController> ().stepCounter--;

							}
							break;
						case "X":
                            if (GameManager.TipoAnimale == "Tartaruga")
                            {
								BonusAttack = false;
								Bonus = Instantiate (Wave, GameObject.FindGameObjectWithTag ("Player4").transform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
								GameObject player = GameObject.FindGameObjectWithTag ("Player4");
								player.transform.position -= new Vector3 (0, 1, 0);
								player.GetComponent<PlayerController> ().stepCounter--;
							} else {
								BonusAttack = false;
								Bonus = Instantiate (Roar, GameObject.FindGameObjectWithTag ("Player4").transform.position + new Vector3 (0, 0.5f, 0), Quaternion.identity) as GameObject;
								GameObject player = GameObject.FindGameObjectWithTag ("Player4");
								player.transform.position -= new Vector3 (0, 1, 0);
								player.GetComponent<PlayerController> ().stepCounter--;
							}
							break;
						}
						// Removes every child object of this player after the attack.
						foreach (Transform child in transform) {
							Destroy (child.gameObject);
						}
					} else {
						// Counts only if the press comes within Delay seconds of OffsetTime; with
						// OffsetTime 10 and Delay 1.5, presses are accepted until time 11.5.
						if (GameManager.BtnPress == expectedButtons [i] && (Time.time - GameManager.OffsetTime) < GameManager.Delay
                            && !InputDone) {
							InputDone = true;
							// Records who pressed, when, and with which Element, for code that
							// reads GameManager.ArrayInput.
							InputObj Obj = new InputObj ();
							Obj.Name = PlayerName;
							Obj.PlayerInputObj = Element;
							Obj.TimeInput = Time.time;
							Obj.Value = NumeroPlayer;
							GameManager.ArrayInput.Add (Obj);

						}
						// A wrong button inside the window is logged as Value 5 with no name or
						// time; InputDone, set in the branch above, keeps both branches from
						// firing for the same press.
						if (GameManager.BtnPress != expectedButtons [i] && (Time.time - GameManager.OffsetTime) < GameManager.Delay
							&& !InputDone) {
                            Debug.Log("ciao");
                            InputDone = true;
							InputObj Obj = new InputObj ();
							Obj.Value = 5;
							GameManager.ArrayInput.Add (Obj);
						}
				
					}
			}
		}
	}

	public void stepForward(){
		// Ignored while a step is in progress, so steps never overlap.
		if (!isMoving) {
			isMoving = true;
			StartCoroutine (movement());
		}
	}

	public void InputDoneFalse(){
		InputDone = false;
		IDone = false;
	}

	/// <summary>
	/// Rises frameCounter times, once per physics step, by Time.deltaTime × yStep each time; 10
	/// iterations at 0.02 with yStep 5 rise 1 unit.
	/// </summary>
	public IEnumerator  movement(){
		int i = 0;
		Anim.SetBool ("Move", true);
		while (i< frameCounter) {
			yield return new WaitForFixedUpdate();
			transform.position += new Vector3(0, Time.deltaTime * yStep, 0);
			i++;
		}
		isMoving = false;
		Anim.SetBool ("Move", false);
		stepCounter++;
		// Equality check: the scene loads when a finished step brings the count to exactly 9.
		if (stepCounter == 9) {
            Application.LoadLevel ("WinScene");
        }
	}
}
