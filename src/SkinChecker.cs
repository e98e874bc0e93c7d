/*
 * Runs one of two inspector events depending on whether the current skin matches compareSkin; the
 * true event fires at most once. The activated flag is copied to s_activated when the checkpoint
 * manager raises CheckForActives and restored on OnReload_Durable, so a reload returns it to its
 * value at the last checkpoint.
 */
using UnityEngine;

public class SkinChecker : MonoBehaviour 
{

  //╔═╦═════════════════════════════╗
  //║1║		VARIABLES
  //╚═╩═════════════════════════════╝
  [SerializeField] SkinID compareSkin;
  [SerializeField] UnityEngine.Events.UnityEvent onTrueEvent;
  [SerializeField] UnityEngine.Events.UnityEvent onFalseEvent;

  //State data
  public bool activated;
  public bool s_activated;

  //╔═╦═════════════════════════════╗
  //║2║		BEHAVIOR CORE
  //╚═╩═════════════════════════════╝

  void Start () 
  {
    CheckpointManager.main.CheckForActives += SaveState;
    CheckpointManager.main.OnReload_Durable += LoadState;
  }

  void OnDestroy () 
  {
    CheckpointManager.main.CheckForActives -= SaveState;
    CheckpointManager.main.OnReload_Durable -= LoadState;
  }

  //╔═╦═════════════════════════════╗
  //║3║    OTHER FUNCTIONS
  //╚═╩═════════════════════════════╝
  public void CompareSkin()
  {
    // Once a match has fired, later calls do nothing, including onFalseEvent.
    if(activated)
      return;

    if (compareSkin == SkinManager.activeSkin.id)
    {
      onTrueEvent.Invoke();
      activated = true;
    }
    else
      onFalseEvent.Invoke();
  }

  //╔═╦═════════════════════════════╗
  //║4║		AUX FUNCTIONS
  //╚═╩═════════════════════════════╝
  void SaveState () 
  {
    s_activated = activated;
  }

  void LoadState () 
  {
    activated = s_activated;
  }
}
