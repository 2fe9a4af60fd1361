// Stand-in for the Unity engine, which can't be had here: the frame loop, time, random numbers,
// vectors, the log, and the parts that only hold what they would show, since nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only: does the work of Unity's player loop, frame by frame.
    /// </summary>
    public static class GameLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static bool running;

        /// <summary>
        /// Each frame: Start where due, the physics step and its contacts, Update, then the
        /// destroys and a scene load asked for during the frame.
        /// </summary>
        public static void Run(int frames)
        {
            for (int frame = 0; frame < frames; frame++)
            {
                running = true;
                Time.frameCount++;
                foreach (var behaviour in Components<MonoBehaviour>())
                {
                    if (!behaviour.isActiveAndEnabled || behaviour.started) continue;
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
                Physics2D.Step();
                foreach (var behaviour in Components<MonoBehaviour>())
                    if (behaviour.isActiveAndEnabled) behaviour.Send("Update");
                foreach (var gameObject in destroyed.ToList()) gameObject.Kill();
                destroyed.Clear();
                running = false;
                SceneManager.LoadPending();
            }
        }

        internal static List<T> Components<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static int Range(int min, int max) => _random.Next(min, max);

        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);

        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Debug
    {
        /// <summary>
        /// Unity writes this to its log, not to the screen: here, standard error.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);

        public float magnitude => MathF.Sqrt(x * x + y * y);

        public void Normalize() => this = magnitude > 1e-5f ? this * (1 / magnitude) : zero;

        /// <summary>
        /// The unsigned angle in degrees, from 0 to 180; 0 when either vector is zero.
        /// </summary>
        public static float Angle(Vector2 from, Vector2 to)
        {
            float lengths = from.magnitude * to.magnitude;
            if (lengths < 1e-15f) return 0;
            return MathF.Acos(Math.Clamp((from.x * to.x + from.y * to.y) / lengths, -1, 1)) * 180 / MathF.PI;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    /// <summary>
    /// A blank placeholder that has only its name.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
        public string sortingLayerName;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => _floats[name] = value;
    }

    public class ParticleSystem : Component
    {
        private float _rateOverTime;

        public EmissionModule emission => new EmissionModule { _system = this };

        /// <summary>
        /// A copy that writes through to its system, as Unity's module does.
        /// </summary>
        public struct EmissionModule
        {
            internal ParticleSystem _system;

            public float rateOverTime
            {
                get => _system._rateOverTime;
                set => _system._rateOverTime = value;
            }
        }
    }

    public class AnimationCurve
    {
    }
}
