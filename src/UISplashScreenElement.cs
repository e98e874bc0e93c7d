/*
 * Seconds UISplashScreen keeps this logo fully shown between its fades.
 */
using UnityEngine;

public class UISplashScreenElement : MonoBehaviour
{
    public float readTime;
}
