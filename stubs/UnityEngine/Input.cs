// Stand-in for the Unity engine's Input and Touch (UnityEngine). The host sets the input:
// Input.mousePosition (settable), Input.SetMouseButton(button, pressed) (GetMouseButtonDown / Up
// are true from the press / release until the end of the next EngineHost.Step), and
// Input.SetTouches(touches...) (kept, with the phases given, until set again).
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static Touch[] current = new Touch[0];
        private static readonly bool[] held = new bool[3];
        private static readonly bool[] pressed = new bool[3];
        private static readonly bool[] released = new bool[3];

        public static Vector3 mousePosition { get; set; }

        public static int touchCount => current.Length;

        public static Touch[] touches => (Touch[])current.Clone();

        public static Touch GetTouch(int index) => current[index];

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return pressed[button]; }
        public static bool GetMouseButtonUp(int button) { return released[button]; }

        public static void SetTouches(params Touch[] touches) => current = touches == null ? new Touch[0] : (Touch[])touches.Clone();

        public static void SetMouseButton(int button, bool isPressed)
        {
            if (isPressed && !held[button])
            {
                pressed[button] = true;
            }
            if (!isPressed && held[button])
            {
                released[button] = true;
            }
            held[button] = isPressed;
        }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                pressed[i] = false;
                released[i] = false;
            }
        }

        internal static void Reset()
        {
            EndFrame();
            for (int i = 0; i < 3; i++)
            {
                held[i] = false;
            }
            current = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
