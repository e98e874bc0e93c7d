using System.Collections;
using UnityEngine;
using UnityEngine.Events;
public class Disabler : MonoBehaviour
{
    [SerializeField]
    private UnityEvent onDisableEvent;
    [SerializeField]
    int framesToWait = 2;
    // Start is called before the first frame update
    IEnumerator Start()
    {
        // Wait until the specified frames.
        int t = 0;
        while (t < framesToWait)
        {
            yield return null;
            t++;
        }

        onDisableEvent.Invoke();
        gameObject.SetActive(false);
    }


}
