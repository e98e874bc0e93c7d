// Stand-in for the engine's touch records, as Input.touches hands them out; the host fills them in.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }
}
