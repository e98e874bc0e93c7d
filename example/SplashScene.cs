// The splash screen: the logos shown one after another, then the main menu. The stored language (or
// the system's) is chosen here, at the game's start.
using UnityEngine;

public static class SplashScene
{
    public const string Name = "Splash";

    public static void Build()
    {
        new GameObject("Language").AddComponent<LanguageFirstCheck>();

        GameObject splash = new GameObject("Splash");
        Transform logos = splash.transform.Child("Logos").transform;
        foreach (string logo in new[] { "Studio Logo", "Sound Logo" })
        {
            GameObject go = logos.Child(logo);
            go.AddComponent<CanvasGroup>();
            go.AddComponent<UISplashScreenElement>().readTime = 1f;
        }
        splash.AddComponent<UISplashScreen>().Set("logosContainer", logos).Set("nextScene", MainMenuScene.Name);
    }
}
