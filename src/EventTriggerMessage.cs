/*
 * Carries the firing EventTrigger and typed parameters to handlers such as TRG_StartEffect, along
 * with an int result code.
 */
using UnityEngine;

public class EventTriggerMessage
{
	public const int ResultBreak = -2;
	public const int ResultNone = -1;
	public const int ResultOK = 0;
	public const int ResultError = 1;
	
	public EventTrigger trigger;
	/// <summary>
	/// Starts at ResultNone (-1). The other codes are -2, 0 and 1.
	/// </summary>
	public int result = ResultNone;
	public string strParam;
	public int intParam;
	public float floatParam;
	public bool boolParam;
	public Vector3 vector3Param = Vector3.zero;
}
