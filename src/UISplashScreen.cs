/*
 * Plays each child of logosContainer in order: all are hidden first, then each waits intervalTime,
 * fades its CanvasGroup in over fadeTime, holds for its UISplashScreenElement.readTime, fades out
 * and is hidden, after which nextScene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class UISplashScreen : MonoBehaviour
{
    [SerializeField] private Transform logosContainer;

    [SerializeField] private float fadeTime = 0.5f;
    [SerializeField] private float intervalTime = 0.2f;

    [SerializeField] private string nextScene;

    private CanvasGroup cGroup;

    private IEnumerator Start()
    {
        foreach (Transform logo in logosContainer)
        {
            logo.gameObject.SetActive(false);
        }

        float readTime = 0;
        float t = 0;

        var waitInterval = new WaitForSeconds(intervalTime);

        foreach (Transform trans in logosContainer)
        {
            t = 0;
            // Every child needs both a CanvasGroup and a UISplashScreenElement.
            cGroup = trans.GetComponent<CanvasGroup>();
            readTime = trans.GetComponent<UISplashScreenElement>().readTime;
            yield return waitInterval;

            trans.gameObject.SetActive(true);
            while (t < 1)
            {
                cGroup.alpha = Mathf.Lerp(0, 1, t);
                // Scaled time: the 0.2 interval and two 0.5 fades plus a readTime of 2 take about
                // 3.2 seconds per logo.
                t += Time.deltaTime / fadeTime;
                yield return null;
            }
            cGroup.alpha = 1;

            yield return new WaitForSeconds(readTime);

            t = 0;
            while (t < 1)
            {
                cGroup.alpha = Mathf.Lerp(1, 0, t);
                t += Time.deltaTime / fadeTime;
                yield return null;
            }

            trans.gameObject.SetActive(false);
        }

        Debug.Log("End");
        SceneManager.LoadScene(nextScene);
    }
}
