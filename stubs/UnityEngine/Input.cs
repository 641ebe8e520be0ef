// Plain stand-in for the Unity engine's Input, Camera and Physics. The host sets the key and mouse
// state; a Down or Up lasts one frame. Screen x,y are taken as world x,y, and a ray hits the
// active object whose box collider holds the point.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, A, B, D, E, F, G, H, I, O, P, Q, R, S, T, U, W, X, Z, Space, Delete, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum TouchScreenKeyboardType { Default, NumberPad }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseDown, mouseUp, mouseHeld;

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index) { throw new ArgumentException("no touch on this device"); }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }

        /// <summary>Stand-in only: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        /// <summary>Stand-in only: the left button goes down at the point in the next frame.</summary>
        public static void MouseDown(Vector3 position)
        {
            mousePosition = position;
            mouseDown = mouseHeld = true;
        }

        /// <summary>Stand-in only: the mouse moves, held or not.</summary>
        public static void MouseMove(Vector3 position) { mousePosition = position; }

        /// <summary>Stand-in only: the left button comes up at the point in the next frame.</summary>
        public static void MouseUp(Vector3 position)
        {
            mousePosition = position;
            mouseUp = true;
            mouseHeld = false;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = mouseUp = false;
        }
    }

    public struct Ray
    {
        public Vector3 origin;

        public Ray(Vector3 origin) { this.origin = origin; }
    }

    public struct RaycastHit
    {
        public Collider collider;

        public Transform transform { get { return collider.transform; } }
    }

    public class Collider : Component
    {
        /// <summary>Width and height of the box around the object's position.</summary>
        public Vector3 size = Vector3.one;
    }

    public class Camera : Behaviour
    {
        static Camera main_;

        public static Camera main
        {
            get
            {
                if (main_ == null) main_ = new GameObject("Main Camera").AddComponent<Camera>();
                return main_;
            }
        }

        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position); }

        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }

        /// <summary>The nearest (lowest z) active collider whose box holds the point.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                Collider c = go.GetComponent<Collider>();
                if (c == null) continue;
                Vector3 p = go.transform.position;
                if (Math.Abs(ray.origin.x - p.x) > c.size.x / 2 || Math.Abs(ray.origin.y - p.y) > c.size.y / 2) continue;
                if (hit.collider == null || p.z < hit.collider.transform.position.z) hit.collider = c;
            }
            return hit.collider != null;
        }
    }
}
