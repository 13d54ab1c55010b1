/*
 * Holds the serializable data for one node in an event graph. It carries an id, up to three
 * next-node ids, a node type with its target kind, and a fixed set of general-purpose parameters.
 */
using System;
using UnityEngine;

[Serializable]
public class EventNode
{
	public string			id;
	public string			description;
	
	/// <summary>
	/// By default there are three next-node slots.
	/// </summary>
	public string[]			nextNode = new string[3];
	
	public Vector2			pos = Vector2.zero;
	public bool				enabled = true;
	
	public EventNodeType	nodeType = EventNodeType.Activate;
	public EventTargetObjectType	targetObjectType;
	public int				intParam1 = 0;
	public int				intParam2 = 0;
	public bool				boolParam = false;
	public float			floatParam = 0;
	public UnityEngine.GameObject    objectParam = null;
	public string			stringParam1 = string.Empty;
	public string			stringParam2 = string.Empty;
	public Vector3			vector3Param = Vector3.zero;

	public bool				isRunning = false;
}
