// A plain stand-in for the game engine, not the engine itself: the frame loop that sends the scripts
// their messages, with time, coroutines, delayed destroys, a plain physics step and mouse input.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the stand-in: it runs one frame of 0.02 s of real time at a call.
    /// </summary>
    public static class Engine
    {
        internal static double clock;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject target, double due)> destroys = new List<(GameObject, double)>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, double due)> coroutines = new List<(MonoBehaviour, IEnumerator, double)>();
        private static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Empties the scene and sets time, input and the quit flag back to their start.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            destroys.Clear();
            coroutines.Clear();
            awoken.Clear();
            started.Clear();
            touching.Clear();
            clock = 0;
            Time.timeScale = 1f;
            Input.mousePosition = new Vector3();
            Input.mouseHeld = false;
            Input.NextFrame();
            Application.quitRequested = false;
        }

        public static IEnumerable<GameObject> All => objects.Where(o => o.activeInHierarchy);

        public static void Frame()
        {
            Input.NextFrame();
            // Every frame here lasts 0.02 s times timeScale, while Unity's deltaTime follows the
            // real frame time.
            Time.deltaTime = 0.02f * Time.timeScale;
            clock += Time.deltaTime;
            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => b.gameObject.activeInHierarchy && awoken.Add(b)))
            {
                Send(b, "Awake");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.gameObject.activeInHierarchy && b.enabled && started.Add(b)))
            {
                Send(b, "Start");
            }
            // FixedUpdate and the physics step run exactly once per frame here, while Unity runs
            // them zero or more times a frame at its fixed timestep.
            SendAll(behaviours, "FixedUpdate");
            StepPhysics();
            if (Camera.main != null)
            {
                Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                SendAll(Active<Collider2D>().Where(c => c.Holds(point.x, point.y)).SelectMany(c => c.gameObject.components).OfType<MonoBehaviour>(), "OnMouseOver");
            }
            SendAll(behaviours, "Update");
            foreach (Animator animator in Active<Animator>())
            {
                animator.TakeTransition();
            }
            // A coroutine started in this frame's Update that yields null is queued as due at
            // clock, so here it resumes later in the same frame; in Unity it resumes in the next
            // frame.
            foreach (var c in coroutines.Where(c => c.due <= clock).ToList())
            {
                coroutines.Remove(c);
                if (c.owner.gameObject.activeInHierarchy)
                {
                    Resume(c.owner, c.routine);
                }
            }
            // Destroyed objects get no OnDestroy here, unlike Unity.
            foreach (var d in destroys.Where(d => d.due <= clock).ToList())
            {
                destroys.Remove(d);
                d.target.MarkDestroyed();
                d.target.transform.parent = null;
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                double wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
                coroutines.Add((owner, routine, clock + wait));
            }
        }

        private static void SendAll(IEnumerable<MonoBehaviour> behaviours, string message, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
            {
                if (started.Contains(b) && b.enabled && b.gameObject.activeInHierarchy)
                {
                    Send(b, message, args);
                }
            }
        }

        private static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        private static List<T> Active<T>()
        {
            return All.SelectMany(o => o.components).OfType<T>().ToList();
        }

        /// <summary>
        /// Moves each body by its force and gravity, then sends OnTriggerEnter2D to both sides of each
        /// new overlap of a trigger with another box where one side has a body.
        /// </summary>
        private static void StepPhysics()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody2D body in Active<Rigidbody2D>())
            {
                body.velocity = new Vector2(body.velocity.x + (body.force.x + Physics2D.gravity.x) * dt, body.velocity.y + (body.force.y + Physics2D.gravity.y) * dt);
                body.force = Vector2.zero;
                body.transform.position += (Vector3)body.velocity * dt;
            }
            List<Collider2D> colliders = Active<Collider2D>();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Only OnTriggerEnter2D is sent here, and boxes never push each other. Unity
                    // also sends OnTriggerStay2D and OnTriggerExit2D, and resolves contacts
                    // between non-trigger colliders with OnCollisionEnter2D.
                    if ((a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && a.Overlaps(b))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            SendAll(a.gameObject.components.OfType<MonoBehaviour>(), "OnTriggerEnter2D", b);
                            SendAll(b.gameObject.components.OfType<MonoBehaviour>(), "OnTriggerEnter2D", a);
                        }
                    }
                }
            }
            touching = now;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;

        public static float time => (float)Engine.clock;
    }

    public static class Input
    {
        /// <summary>
        /// Set by the host: the pointer's screen position and whether the left button is held.
        /// </summary>
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        private static bool wasHeld, down, up;

        internal static void NextFrame()
        {
            down = mouseHeld && !wasHeld;
            up = !mouseHeld && wasHeld;
            wasHeld = mouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only the left button is tracked here, while Unity also reports buttons 1 and 2.
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>
        /// One screen pixel is one world unit, counted from the camera's position.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + position;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
    }

    /// <summary>
    /// Mass 1 and gravity scale 1.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        internal Vector2 force;

        public void AddForce(Vector2 added)
        {
            force = new Vector2(force.x + added.x, force.y + added.y);
        }
    }

    /// <summary>
    /// A box of the host's size, centred on the transform.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size;

        internal bool Holds(float x, float y)
        {
            Vector3 p = transform.position;
            return Mathf.Abs(x - p.x) <= size.x / 2 && Mathf.Abs(y - p.y) <= size.y / 2;
        }

        internal bool Overlaps(Collider2D other)
        {
            Vector3 p = transform.position, q = other.transform.position;
            return Mathf.Abs(p.x - q.x) * 2 < size.x + other.size.x && Mathf.Abs(p.y - q.y) * 2 < size.y + other.size.y;
        }
    }
}
