/*
 * Contract with a single method that restores the object.
 */
using UnityEngine;

public interface IRestorable
{
    void Restore();
}
