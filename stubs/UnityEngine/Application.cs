// Stand-in for the engine's Application: the data folder and system language the host sets, and a
// record of quit and opened addresses.
namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath { get; set; } = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "data");
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;

        // Host-facing: whether the game asked to quit, and the last address it opened.
        public static bool quitRequested { get; set; }
        public static string openedURL { get; set; }

        public static void Quit() { quitRequested = true; }
        public static void OpenURL(string url) { openedURL = url; }
    }
}
