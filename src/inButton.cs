/*
 * Names seven logical inputs: four face buttons, start, escape and move.
 */
using UnityEngine;

public enum inButton
{
    XButton, AButton, BButton, YButton,
    start, escape, move
}
