// A plain stand-in for the game engine, not the engine itself: animation, sprites, the cursor, the
// application, the log and the small types that the scripts in src/ name. Art is a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The controller is an asset that is not here: the host names the current state and adds the
    /// transitions (from, to, bool parameter, value), which are taken after Update.
    /// </summary>
    public class Animator : Behaviour
    {
        public string state;
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly List<(string from, string to, string parameter, bool value)> transitions = new List<(string, string, string, bool)>();

        public void AddTransition(string from, string to, string parameter, bool value)
        {
            transitions.Add((from, to, parameter, value));
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state);
        }

        internal void TakeTransition()
        {
            foreach (var t in transitions)
            {
                if (t.from == state && bools.GetValueOrDefault(t.parameter) == t.value)
                {
                    state = t.to;
                    return;
                }
            }
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        public AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name) => name == state;
    }

    public class AnimationClip : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color;
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        /// <summary>
        /// The texture that the host shows as the cursor.
        /// </summary>
        public static Texture2D current;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            current = texture;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Set by Quit; the host ends its loop.
        /// </summary>
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class SpaceAttribute : Attribute
    {
    }
}
