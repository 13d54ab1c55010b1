/*
 * Carries a proceed flag and a byte payload; Clear resets both.
 */
using UnityEngine;

public class LevelInfoArgs {
	public bool proceed;
	public byte[] data;
	
	public void Clear()
	{
		proceed = false;
		data = null;
	}
}
