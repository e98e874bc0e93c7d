/*
 * Pairs a callback string with an event that fires when DialogueTrigger receives that string.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class DialogueSequenceListener {
    public UnityEvent onTriggerEvent;
    public string trigger = string.Empty;
}
