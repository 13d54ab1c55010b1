/*
 * Spins its object each frame by speedX, speedY and speedZ degrees per second about each axis.
 */
using UnityEngine;

public class RotatorBehaviour : MonoBehaviour {
	public float speedX = 1;
	public float speedY = 1;
	public float speedZ = 1;

	private void Start () {
	
	}
	
	private void Update () {
		gameObject.transform.Rotate( Time.deltaTime * speedX, Time.deltaTime * speedY, Time.deltaTime * speedZ);
	}
}
