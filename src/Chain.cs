/*
 * Nodes that link by touching trigger colliders tagged ChainNode and pass an on or off state along
 * their links. A start node is always on. When two nodes touch, the other one takes this node's
 * state unless it already reaches a start some other way; when they part, it turns off unless it
 * still reaches one. SetNodeActive floods the state through linked nodes. An end node that turns
 * on stops the flood and, after finishDelay, fires its finish event and sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Chain : MonoBehaviour {

	/* CONTENT
	 ...............................................................*/

	#region Variables
	[Header("•Node Configuration")]
	[SerializeField] ChainNode thisNode = ChainNode.node;

	[Header("•Events")]
	[SerializeField] private UnityEvent onActivateEvent;
	[SerializeField] private UnityEvent onDeactivateEvent;
	[SerializeField] private UnityEvent onFinishEvent;

	[SerializeField] private float finishDelay = 0.5f;

	[Header("•Sounds")]
	[FMODUnity.EventRef]	[SerializeField] private string sfx_onFinish = string.Empty;

	private List<Chain> connectedNodes = new List<Chain>();	
	private bool isActive;
	private Coroutine co;
    #endregion

	/* ENUMERATORS
	 ...............................................................*/

	public enum ChainNode { start, node, end }

	/* MONOBEHAVIOUR
	 ...............................................................*/
	
	private void Start()
	{
		// Only start nodes begin on; others are switched by SetNodeActive.
		if(thisNode == ChainNode.start) isActive = true;
	}

	private void OnTriggerEnter(Collider other)
	{
		if(!other.CompareTag("ChainNode")) return;

		Chain otherNode = other.GetComponent<Chain>();
		if(otherNode == null) return;

		if(connectedNodes.Contains(otherNode)) return;

		// When a start S meets a lone node A, A finds no other start, so it turns on. When A's own
		// enter runs against S, S reports itself connected, so nothing changes.
		if(!otherNode.IsConnectedToStart(this))
			otherNode.SetNodeActive(isActive, this);

		connectedNodes.Add(otherNode);
	}

	private void OnTriggerExit(Collider other)
	{
		if(!other.CompareTag("ChainNode")) return;

		Chain otherNode = other.GetComponent<Chain>();
		if(otherNode == null) return;

		if(!connectedNodes.Contains(otherNode)) return;

		connectedNodes.Remove(otherNode);

		// The lost link is already removed, so the search only counts other routes: a node still
		// touching another start stays on.
		if(!otherNode.IsConnectedToStart(this))
			otherNode.SetNodeActive(false, this);
	}

	/* METHODS
	 ...............................................................*/

	public void SetNodeActive(bool value, Chain owner, HashSet<Chain> visited = null)
	{		
		// Starts ignore updates, so they stay on and never pass a state onward.
		if(thisNode == ChainNode.start) return;

		// Each node is set once in a spread, so a closed loop does not send it round again.
		if(visited == null) visited = new HashSet<Chain>();
		if(!visited.Add(this)) return;

		isActive = value;

		if(value) onActivateEvent.Invoke();
		else onDeactivateEvent.Invoke();

		if (thisNode == ChainNode.end)
		{
			if(value)
			{
				if(co != null) StopCoroutine(co);
				co = StartCoroutine(Finish());
				// An on end node stops the flood here, while an off one falls through and passes
				// the off state to its links.
				return;
			}
			else
			{
				// Turning off before the delay ends cancels the pending finish, so a brief touch
				// does not complete the chain.
				if(co != null) StopCoroutine(co);
			}
		}

		for (int i = 0; i < connectedNodes.Count; i++)
		{
			// Skipping the caller stops the update from bouncing straight back.
			if(connectedNodes[i] == owner) continue;

			connectedNodes[i].SetNodeActive(value, this, visited);
		}
	}

	public ChainNode GetNodeType()
	{
		return thisNode;
	}

	public bool IsConnectedToStart(Chain owner, HashSet<Chain> visited = null)
	{
		if(thisNode == ChainNode.start) return true;

		// A depth-first search that skips the node it came from and visits each node once, so a
		// closed loop with no start ends.
		if(visited == null) visited = new HashSet<Chain>();
		if(!visited.Add(this)) return false;
		for (int i = 0; i < connectedNodes.Count; i++)
		{
			// The node it came from is skipped so the search cannot answer through the very link
			// being tested.
			if(connectedNodes[i] == owner) continue;

			if(connectedNodes[i].GetNodeType() == ChainNode.start) return true;
			else if(connectedNodes[i].IsConnectedToStart(this, visited)) return true;
		}

		return false;
	}

	IEnumerator Finish()
	{
		// Waits on Time.time, so the delay follows scaled game time.
		float t = Time.time + finishDelay;
		while (t > Time.time)
		{
			yield return null;
		}
		
		onFinishEvent.Invoke();
		FMODUnity.RuntimeManager.PlayOneShot(sfx_onFinish, transform.position);
	}
}
