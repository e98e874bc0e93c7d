/*
 * Contract for being pressed, given the IKillable that owns the press.
 */
using UnityEngine;

public interface IPressable
{
    void Press(IKillable attackOwner);
}
