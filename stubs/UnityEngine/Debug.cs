// Stand-in for the engine's Debug: the game's log, kept for the host to print; drawing is a no-op.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        // Every logged line, in order; the host prints and clears it.
        public static readonly List<string> Lines = new List<string>();

        public static void Log(object message) { Lines.Add(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Lines.Add("Warning: " + message); }
        public static void LogError(object message) { Lines.Add("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}
