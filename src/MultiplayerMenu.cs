/*
 * Drives the multiplayer setup menu. Each frame Update reads left or right from the arrow keys or
 * the first player's horizontal axis. Based on the row MenuManager reports as selected, it changes
 * the player count (row 1) or the chosen animal (row 2), showing or hiding player images and
 * recoloring animal images. startMultiplayer then copies the count and the animal's models,
 * background, sounds and button sprites into static GameManager and FinalSceneManager fields, and
 * loads the Tutorial scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerMenu : MonoBehaviour {

	float hAnalog;
	float lasthAnalog;
	MenuManager manager;
	public GameObject[] playersImages;
	public GameObject[] animalsImages;
	//gestione animali
	public GameObject sloth;
	public GameObject tortoise;
	public GameObject girlSloth;
	public GameObject girlTortoise;
	public GameObject backgroundSloth;
	public GameObject backgroundTortoise;
	public AudioClip backgroundMusicSloth;
	public AudioClip backgroundMusicTortoise;
	public AudioClip slothSound1;
	public AudioClip slothSound2;
	public AudioClip slothSound3;
	public AudioClip slothSound4;
	public AudioClip slothSound5;
	public AudioClip tortoiseSound1;
	public AudioClip tortoiseSound2;
	public AudioClip tortoiseSound3;
	public AudioClip tortoiseSound4;
	public AudioClip tortoiseSound5;
	public AudioClip tortoiseLoveMusic;
	public AudioClip slothLoveMusic;
	/// <summary>
	/// Kept equal to optionsValues[1]; starts at 2, matching the value set in Start.
	/// </summary>
	private int numberOfPlayers = 2;
	/// <summary>
	/// Current value of each menu row, indexed by the row number MenuManager returns; row 1 stays
	/// within 2 to 4.
	/// </summary>
	private int[] optionsValues;
	/// <summary>
	/// Right presses stop at these bounds; row 2 is exempt because its movement wraps through
	/// animalIndex instead.
	/// </summary>
	private int[] maxValuesPerRow = new int[]{0, 4, 2};//row 0 mai modificata; row 1 = n giocatori; row 2 = tartaruga o bradipo
	public Sprite AButtonSloth;
	public Sprite BButtonSloth;
	public Sprite XButtonSloth;
	public Sprite YButtonSloth;
	public Sprite AButtonTortoise;
	public Sprite BButtonTortoise;
	public Sprite XButtonTortoise;
	public Sprite YButtonTortoise;
	const int sloth_index = 0;
	const int tortoise_index = 1;
	/// <summary>
	/// Index into animalsImages of the highlighted animal; starts at 0, the sloth, and picks the
	/// branch in startMultiplayer.
	/// </summary>
	int animalIndex;
	public Sprite[] tortoisesImages;
	public Sprite[] slothsImages;
	// Use this for initialization
	void Start () {
		// Row 1 starts at 2 players to match numberOfPlayers.
		optionsValues = new int[]{0,2,0};
		// MenuManager must sit on the same GameObject, since Update asks it for the selected row
		// every frame.
		manager = this.gameObject.GetComponent<MenuManager>();
	}

	public void startMultiplayer(){
		// Static fields outlive the scene load below; TutorialScript reads NPlayers and Verso1 to
		// Verso4.
		GameManager.NPlayers = numberOfPlayers;
		//scelta animale
		switch (animalIndex) {
		case sloth_index:
			GameManager.TipoAnimale = "Bradipo";
			GameManager.Animal = sloth;
			GameManager.AnimalGirl = girlSloth;
			GameManager.BackGround = backgroundSloth;
			GameManager.BackGroundClip = backgroundMusicSloth;
			GameManager.Verso1 = slothSound1;
			GameManager.Verso2 = slothSound2;
			GameManager.Verso3 = slothSound3;
			GameManager.Verso4 = slothSound4;
			GameManager.Verso5 = slothSound5;
			GameManager.BottoneA = AButtonSloth;
			GameManager.BottoneB = BButtonSloth;
			GameManager.BottoneX = XButtonSloth;
			GameManager.BottoneY = YButtonSloth;
			FinalSceneManager.loveMusic = slothLoveMusic;
			break;
		case tortoise_index:
			GameManager.TipoAnimale = "Tartaruga";
			GameManager.Animal = tortoise;
			GameManager.AnimalGirl = girlTortoise;
			GameManager.BackGround = backgroundTortoise;
			GameManager.BackGroundClip = backgroundMusicTortoise;
			GameManager.Verso1 = tortoiseSound1;
			GameManager.Verso2 = tortoiseSound2;
			GameManager.Verso3 = tortoiseSound3;
			GameManager.Verso4 = tortoiseSound4;
			GameManager.Verso5 = tortoiseSound5;
			GameManager.BottoneA = AButtonTortoise;
			GameManager.BottoneB = BButtonTortoise;
			GameManager.BottoneX = XButtonTortoise;
			GameManager.BottoneY = YButtonTortoise;
			FinalSceneManager.loveMusic = tortoiseLoveMusic;
			break;
		// Reached only if animalIndex is neither 0 nor 1, which leaves GameManager's animal fields
		// as they were.
		default:
			break;
		}
		Application.LoadLevel("Tutorial");
    }

	public void setNumberOfPlayers(int nPlayers){
	    this.numberOfPlayers = nPlayers;
	}
	// Update is called once per frame
	void Update () {
		// Rounding turns the axis into -1, 0 or 1, and comparing with lasthAnalog makes a held
		// stick count as one press, like GetKeyDown.
		hAnalog = Mathf.Round (Input.GetAxis ("1P_Horizontal"));
		if (Input.GetKeyDown (KeyCode.LeftArrow) || hAnalog == -1 && lasthAnalog == 0) {
			if(manager.getSelectedRow() < optionsValues.Length){
				// Row 0 never passes because 0 is not above 1; row 2 is always allowed because it
				// wraps.
				if(optionsValues[manager.getSelectedRow()] > 1 || manager.getSelectedRow() == 2){
					optionsValues[manager.getSelectedRow()]--;
				    switch(manager.getSelectedRow()){
					// A step below 2 is undone, so the count never drops under two: at 2, a left
					// press goes to 1 and straight back to 2.
					case 1:	if(optionsValues[manager.getSelectedRow()] == 1){
					    		optionsValues[manager.getSelectedRow()]++;
				    		}
					        // Hides the image of the player just removed: going from 3 to 2 hides
					        // playersImages[2], the one shown when 3 was reached.
					        playersImages[optionsValues[manager.getSelectedRow()]].SetActive(false);
				    		setNumberOfPlayers(optionsValues[manager.getSelectedRow()]);
						break;
					case 2:	animalsImages[animalIndex].GetComponent<Image>().color = new Color(0.5f,0.5f,0.5f,0.5f);
							animalIndex--;
							if(animalIndex < 0){
								// Wraps leftward from the sloth to the tortoise.
								animalIndex = tortoise_index;
							}
							animalsImages[animalIndex].GetComponent<Image>().color = new Color(1f,1f,1f,1f);
							changeNumPlayersImages(animalIndex);
						break;
				}
			    }
		    }
		}
		if (Input.GetKeyDown (KeyCode.RightArrow) || hAnalog == 1 && lasthAnalog == 0) {
			if(manager.getSelectedRow() < optionsValues.Length){
				// Row 1 stops at maxValuesPerRow[1] = 4, and row 0 cannot move because 0 < 0
				// fails.
				if(optionsValues[manager.getSelectedRow()] < maxValuesPerRow[manager.getSelectedRow()] || manager.getSelectedRow() == 2){
					optionsValues[manager.getSelectedRow()]++;
				    switch(manager.getSelectedRow()){
					// Shows the image of the player just added: going from 3 to 4 shows
					// playersImages[3].
					case 1:	playersImages[optionsValues[manager.getSelectedRow()]-1].SetActive(true);
				    		setNumberOfPlayers(optionsValues[manager.getSelectedRow()]);
						break;
					case 2:	animalsImages[animalIndex].GetComponent<Image>().color = new Color(1f,1f,1f,0.5f);
							// The modulo wraps past the last animal back to index 0.
							animalIndex = (animalIndex + 1)% animalsImages.Length; 
							animalsImages[animalIndex].GetComponent<Image>().color = new Color(1f,1f,1f,1f);
							changeNumPlayersImages(animalIndex);
						break;
				    }
			    }
		    }
        }
		// Stored after both checks, so the edge test above always compares with the previous
		// frame.
		lasthAnalog = hAnalog;
	}

	/// <summary>
	/// Gives each player image the chosen animal's sprite of the same index, so slothsImages and
	/// tortoisesImages need at least as many entries as playersImages.
	/// </summary>
	void changeNumPlayersImages(int index){

		switch (index) {
		   case sloth_index:
			for(int i = 0; i < playersImages.Length;i++){
				Image img = playersImages[i].GetComponent<Image>();
				img.sprite = slothsImages[i];
			}
				break;
		   case tortoise_index:
			for(int i = 0; i < playersImages.Length;i++){
				Image img = playersImages[i].GetComponent<Image>();
				img.sprite = tortoisesImages[i];
			}
				break;         
        }
	}
}
