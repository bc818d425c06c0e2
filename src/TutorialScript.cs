/*
 * Runs the tutorial. For each button in turn it plays the animal sound, shows the button image and
 * waits until every player has pressed that button once, then moves to the next. After the last
 * button it shows attackImage and loads GamePlay three seconds later.
 */
using UnityEngine;
using System.Collections;

public class TutorialScript : MonoBehaviour {

    public GameObject[] buttons;
    public GameObject attackImage;
    private int CounterInput;
    private AudioClip audioClips;
    private AudioSource audioSource;
    private bool[] playerInputDone= new bool[4];
    private int buttonIndex;
    string[] expectedButtons = new string[]{"A", "B", "X", "Y"};
    private bool exit;

	// Use this for initialization
	void Start () {
        // All flags start true, so no press counts before nextRound opens input.
        playerInputDone = new bool[GameManager.NPlayers];
        for (int i = 0; i < playerInputDone.Length; i++)
        {
            playerInputDone[i] = true;
        }

        StartCoroutine(nextRound(true));
        audioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	    if(!exit){
            for (int i = 0; i < GameManager.NPlayers; i++)
            {
                // Once a player is done with the current button, extra presses are ignored.
                if (Input.GetButtonDown((i + 1) + "P_" + expectedButtons[buttonIndex]) && !playerInputDone[i])
                {
                    playerInputDone[i] = true;
                    // CounterInput is the number of players who have pressed this round; reaching
                    // NPlayers ends the round.
                    CounterInput++;
                    Debug.Log("Player " + i + " button " + expectedButtons[buttonIndex]);
                    if (CounterInput == GameManager.NPlayers)
                    {
                        StartCoroutine(nextRound(false));
                    }
                }
            }
        }
                
	}

    /// <summary>
    /// Clears every player's flag and the count, opening input for the new round.
    /// </summary>
    void enableInput(){
        for (int i = 0; i < playerInputDone.Length; i++)
        {
            playerInputDone[i] = false;
        }
        CounterInput = 0;
    }

    public IEnumerator nextRound(bool firstButton)
    {
        // With four buttons, finishing index 3 gives 3 >= 3 and ends the tutorial.
        if (buttonIndex >= buttons.Length - 1)
        {
            exit = true;
            attackImage.SetActive(true);
            yield return new WaitForSeconds(3f);
            Application.LoadLevel("GamePlay");
        }
        // The first call keeps index 0; later calls hide the finished button and advance.
        if (!firstButton)
        {
            buttons[buttonIndex].SetActive(false);
            buttonIndex++;
        }
        // Input stays closed during this pause, since the flags are still true from the last
        // round.
        yield return new WaitForSeconds(2f);
        enableInput();
        switch (buttonIndex)
        {
            case 0: audioSource.clip = GameManager.Verso1;
                    Debug.Log("Premere A");
                    break;
            case 1: audioSource.clip = GameManager.Verso2;
                    Debug.Log("Premere B");
                    break;
            case 2: Debug.Log("Premere X");
                    audioSource.clip = GameManager.Verso3;
                    break;
            case 3: Debug.Log("Premere Y");
                    audioSource.clip = GameManager.Verso4;
                    break;
            default: Debug.Log(buttonIndex);
                    break;
        }
        audioSource.Play();
        yield return new WaitForSeconds(0.5f);
        // The button image appears half a second after its sound.
        buttons[buttonIndex].SetActive(true);
    }
}
