// Stand-in for the Unity engine (not the engine): vectors, rotations, time, input and the console.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        // Degrees, turned about Z, then X, then Y.
        public static Quaternion Euler(float x, float y, float z)
        {
            double h = Math.PI / 360;
            Quaternion qx = new Quaternion((float)Math.Sin(x * h), 0, 0, (float)Math.Cos(x * h));
            Quaternion qy = new Quaternion(0, (float)Math.Sin(y * h), 0, (float)Math.Cos(y * h));
            Quaternion qz = new Quaternion(0, 0, (float)Math.Sin(z * h), (float)Math.Cos(z * h));
            return qy * qx * qz;
        }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v + w t + u x t, with u the vector part and t = 2 u x v.
            Vector3 t = new Vector3(2 * (q.y * v.z - q.z * v.y), 2 * (q.z * v.x - q.x * v.z), 2 * (q.x * v.y - q.y * v.x));
            return new Vector3(v.x + q.w * t.x + q.y * t.z - q.z * t.y,
                v.y + q.w * t.y + q.z * t.x - q.x * t.z,
                v.z + q.w * t.z + q.x * t.y - q.y * t.x);
        }
    }

    public static class Mathf
    {
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
    }

    public static class Random
    {
        // One generator with a fixed seed, so that a run repeats.
        static System.Random generator = new System.Random(1);

        public static int Range(int minInclusive, int maxExclusive) { return generator.Next(minInclusive, maxExclusive); }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)(generator.Next() / (double)(int.MaxValue - 1)) * (maxInclusive - minInclusive);
        }
    }

    public static class Time
    {
        internal static double now;
        public static float timeScale = 1;
        public static float time { get { return (float)now; } }
        /// <summary>
        /// A fixed 0.02 s per frame, scaled by timeScale; Unity gives the real time of the last
        /// frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f * timeScale; } }
    }

    public enum KeyCode { LeftArrow, RightArrow }

    public static class Input
    {
        // Set by the host: the button held and the point pressed.
        public static bool mouseHeld;
        public static Vector3 mousePosition;

        /// <summary>
        /// Only the left button, 0, can be held here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        // No keyboard reaches the stand-in.
        public static bool GetKey(KeyCode key) { return false; }
    }

    public class Camera
    {
        /// <summary>
        /// A plain new camera here; Unity's Camera.main is the enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main = new Camera();

        // The host gives world points, so a point maps to itself.
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
