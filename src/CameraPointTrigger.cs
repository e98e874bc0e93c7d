using UnityEngine;

/// <summary>
/// Starts a shot while a player or a secondary player is inside the volume. Each tag keeps its own
/// overlap count, because compound colliders fire several enter and exit events.
/// </summary>
public class CameraPointTrigger : MonoBehaviour
{
	/* CONTENT
	 ...............................................................*/

	#region Variables
	public CameraPoint cameraPoint;
	public bool breakSequenceOnExit;

	[SerializeField] private int triggersIn;
    [SerializeField] private int secTriggersIn;
    #endregion

	/* MONOBEHAVIOUR
	 ...............................................................*/

	#region Monobehaviour
	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			// Post-increment means only the first collider of either player to enter starts the shot,
			// and only the last to leave ends it.
			if(triggersIn++ <= 0 && secTriggersIn <= 0)
			{
	    		cameraPoint.StartShot();
			}
    	}
    	if(other.CompareTag("SecPlayer"))
        {
            if (secTriggersIn++ <= 0 && triggersIn <= 0)
            {
                cameraPoint.StartShot();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
    	if(other.CompareTag("Player"))
    	{
            // could cause problems when player is killed while inside trigger
            triggersIn--;

    		// Checking with <= instead of == still ends the shot if the count goes negative after
    		// missed enter events.
    		if(triggersIn <= 0 && secTriggersIn <= 0)
    		{
    			cameraPoint.EndShot(breakSequenceOnExit);
    		}
    	}
    	if(other.CompareTag("SecPlayer"))
        {
            secTriggersIn--;

            if (secTriggersIn <= 0 && triggersIn <= 0)
            {
                cameraPoint.EndShot(breakSequenceOnExit);
            }
        }
    }
    #endregion
}
