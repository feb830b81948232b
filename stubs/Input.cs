// Stand-in for the Unity engine: touch, key and mouse input, fed by the host each frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public enum KeyCode { None = 0, Escape = 27, PageUp = 280, PageDown = 281 }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static Touch[] fingers = new Touch[0];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool buttonDown, buttonUp;
        static Vector3 mouse, mouseDelta;

        public static int touchCount => fingers.Length;
        public static Touch[] touches => fingers.ToArray();
        public static Touch GetTouch(int index) => fingers[index];

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && buttonUp;
        public static Vector3 mousePosition => mouse;

        /// <summary>This frame's mouse movement in pixels, times 0.1.</summary>
        public static float GetAxis(string axisName) =>
            axisName == "Mouse X" ? mouseDelta.x * 0.1f : axisName == "Mouse Y" ? mouseDelta.y * 0.1f : 0f;

        // The host's side: what the next frame sees.

        /// <summary>Fingers down, or moved, to these points: Began when new, else Moved or Stationary.</summary>
        public static void SetTouches(params Vector2[] points)
        {
            fingers = points.Select((p, i) => new Touch
            {
                position = p,
                phase = i >= fingers.Length || fingers[i].phase == TouchPhase.Ended ? TouchPhase.Began
                    : (Vector3)fingers[i].position == p ? TouchPhase.Stationary : TouchPhase.Moved,
            }).ToArray();
        }

        /// <summary>Lifts the fingers: Ended for one frame.</summary>
        public static void ReleaseTouches()
        {
            for (int i = 0; i < fingers.Length; i++) fingers[i].phase = TouchPhase.Ended;
        }

        /// <summary>A key down for one frame.</summary>
        public static void PressKey(KeyCode key) => keys.Add(key);

        /// <summary>Moves the mouse there; down or up presses or lifts the left button on this frame.</summary>
        public static void SetMouse(Vector2 position, bool down = false, bool up = false)
        {
            mouseDelta = (Vector3)position - mouse;
            mouse = position;
            buttonDown = down;
            buttonUp = up;
        }

        internal static void EndFrame()
        {
            fingers = fingers.Where(t => t.phase != TouchPhase.Ended)
                .Select(t => { t.phase = TouchPhase.Stationary; return t; }).ToArray();
            keys.Clear();
            buttonDown = buttonUp = false;
            mouseDelta = Vector3.zero;
        }
    }
}
