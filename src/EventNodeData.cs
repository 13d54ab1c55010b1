/*
 * Pairs an EventNode with an int index stored alongside it.
 */
using UnityEngine;

public class EventNodeData
{
	public EventNode node;
	public int nextNodeIndex;
}
