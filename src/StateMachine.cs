using UnityEngine;

/// <summary>
/// Generic state holder; states receive the owner through SetupStates.
/// </summary>
public class StateMachine<T> : MonoBehaviour
{
	public State<T> currentState; //current state of state machine
	public State<T> lastState; // previous state, for analytics

	[HideInInspector] public bool inTransition;
	[HideInInspector] public float lastTransition;

	[Header("State Machine Debug")]
	public bool debug = true;

	// Change State
	// Call this to change a current state
	public void ChangeState(State<T> newState)
	{
		// Blocks re-entrant changes requested from inside ExitState or EnterState.
		if (inTransition)
		{
			return;
		}

		if (newState == currentState)
		{
			if (debug)
				Debug.Log("Cannot change to the same state: " + newState + " | Time: " + Time.time);
			return;
		}

		inTransition = true;

		// Exit current state
		if (currentState != null)
		{
			// Exit runs before currentState changes, so the old state still sees itself as current
			// and learns the next one.
			currentState.ExitState(newState);
		}

		// Set state
		lastState = currentState;
		currentState = newState;

		if (debug)
			Debug.Log(lastState + "  ⇒  " + currentState + " | Time: " + Time.time);

		// Enter new state
		currentState.EnterState();
		lastTransition = Time.time;
		inTransition = false;
	}

	// Setup States
	// This passes the character that controls that state to every other state, so they can all reference it
	public void SetupStates(T owner, params State<T>[] values)
	{
		foreach (State<T> state in values)
		{
			state.Setup(owner);
		}
	}
}
