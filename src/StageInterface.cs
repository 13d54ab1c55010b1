/*
 * On enable, starts a coroutine that waits a frame and then yields every frame, doing no other
 * work.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StageInterface : MonoBehaviour {

	public GameObject newGame;
	public GameObject continueGame;

	void OnEnable()
	{
		StartCoroutine("CoroutineUpdateUI");
	}

	void OnDisable()
	{

	}
	
	IEnumerator CoroutineUpdateUI()
	{
        yield return null;

        while (true)
        {
            yield return null;
        }
    }
}
