/*
 * Record of one timed button press, stored in GameManager.ArrayInput by PlayerController.
 */
using UnityEngine;

public class InputObj {
	public string Name;
	public GameObject PlayerInputObj;
	public float TimeInput;
	public int Value;
}
