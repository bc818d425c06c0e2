/*
 * Moves a selection through a vertical list of buttons with the arrow keys or the first player's
 * stick, marks the current button with a cursor image placed at its left, and runs its click
 * handlers on Submit. Update rounds the stick to -1, 0 or 1, wraps the row index at both ends and
 * calls selectRow when the row changes.
 */
using UnityEngine;
using UnityEngine.UI;


public class MenuManager : MonoBehaviour {

	public Color highlightColor;
	public Color defaultColor;

	public Button[] buttons;

	int selectedRow;
	public float selectImageXOffset;
	public Transform selectImage;
	GameObject player;
	float hAnalog;
	float vAnalog;
	float lasthAnalog;
	float lastvAnalog;
	
	// Use this for initialization
	void Start () {
		
		selectImage = transform.Find("SelectionImage");
		
		selectedRow = 0;
		player = GameObject.FindGameObjectWithTag("Player");
	}
	
	// Update is called once per frame
	void Update () {

		//Riconoscimento analogici
		//---------------------------------------------------------

		hAnalog = Mathf.Round(Input.GetAxis("1P_Horizontal"));
		vAnalog = Mathf.Round(Input.GetAxis("1P_Vertical"));
		
		if(buttons[selectedRow] != null)
			buttons[selectedRow].Select();

		//Controllo il changeState del player

		int changeState = selectedRow;
		// A stick move counts only on the frame it leaves 0, compared with last frame's rounded
		// value, so holding the stick moves just one row.
		if(Input.GetKeyDown(KeyCode.DownArrow) || (vAnalog == -1 && lastvAnalog == 0) ) {
			selectedRow = (selectedRow + 1) % buttons.Length;
		}
		
		if(Input.GetKeyDown(KeyCode.UpArrow) || (vAnalog == 1 && lastvAnalog == 0)) {
			// C# % keeps the sign of the left operand, so from row 0 with 3 buttons this gives -1,
			// and adding the length wraps it to 2.
			selectedRow = (selectedRow - 1) % buttons.Length;
			if(selectedRow < 0) {
				selectedRow += buttons.Length;
			}
		}

		//Se c'è live il cambiamento stato selezioni un altro elemento

		if(changeState != selectedRow) {
			selectRow(selectedRow, changeState, true);
		}
		
		//Seleziono l'elemento che mi trovo
		if(Input.GetButtonDown("Submit")) {
			Button buttonSelected = buttons[selectedRow];
			buttonSelected.onClick.Invoke();
		}


		lasthAnalog = hAnalog;
		lastvAnalog = vAnalog;
	}
	
	void OnEnable() {
        // Puts the cursor back on the first row each time the menu is enabled.
        selectRow(0, selectedRow, false);
	}
	
	public int getSelectedRow() {
		return selectedRow;
	}
	
	//Posiziono il cursore sopra una certa posizione
	private void selectRow(int row, int lastRow, bool playSound) {
		selectedRow = row;
		// x is the left edge found from the button's anchored position, width and pivot, pulled
		// further left by selectImageXOffset; for example, x 100, width 200, pivot 0.5 and offset
		// 20 give 100 - 100 - 20 = -20, and y matches the button.
		selectImage.GetComponent<RectTransform>().anchoredPosition = new Vector3(
			buttons[row].GetComponent<RectTransform>().anchoredPosition.x - 
				buttons[row].GetComponent<RectTransform>().sizeDelta.x *
				buttons[row].GetComponent<RectTransform>().pivot.x -
				selectImageXOffset,
			buttons[row].GetComponent<RectTransform>().anchoredPosition.y,
			0);
	}
}
