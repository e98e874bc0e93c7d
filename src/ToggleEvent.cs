/*
 * Serializable UnityEvent that carries a bool argument, so it can be assigned in the Inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class ToggleEvent : UnityEvent<bool> {}
