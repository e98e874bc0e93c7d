/*
 * Contract with a single method that configures a residual.
 */
using UnityEngine;

public interface IResidual
{
    void ConfigureResidual();
}
