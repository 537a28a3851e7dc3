// Stand-in for the Unity engine's GameObject, Component, Behaviour and MonoBehaviour (UnityEngine),
// with coroutines (Coroutine, WaitForSeconds, WaitForEndOfFrame).
// Lifecycle as in Unity: Awake once when the object is first active in the hierarchy (even if the
// behaviour is disabled), OnEnable/OnDisable as it starts/stops running (active in hierarchy and
// enabled), Start before its first Update, OnDestroy only if it was awoken. Coroutines run until
// the object is deactivated or destroyed; disabling the behaviour does not stop them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dying;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AttachComponent(typeof(Transform));
        }

        public Transform transform { get; private set; }

        public int layer { get; set; }

        /// <summary>The object itself, as in Unity.</summary>
        public GameObject gameObject => this;

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                return !destroyed && !dying && activeSelfValue
                    && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue != value)
            {
                activeSelfValue = value;
                RefreshTree();
            }
        }

        internal void RefreshTree()
        {
            foreach (Component c in components.ToArray())
            {
                c.Refresh();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.RefreshTree();
            }
        }

        /// <summary>On an active object Awake then OnEnable run at once; otherwise when it is first activated.</summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = AttachComponent(type);
            c.Refresh();
            return c;
        }

        internal Component AttachComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            EngineHost.components.Add(c);
            return c;
        }

        /// <summary>The first component that is a T (a class or an interface), else null.</summary>
        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        /// <summary>Every component that is a T (a class or an interface), in the order added.</summary>
        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            dying = true;
            RefreshTree();
            DestroyTree();
            transform.AttachTo(null);
        }

        private void DestroyTree()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            foreach (Component c in components.ToArray())
            {
                if (c.awoken)
                {
                    EngineHost.Call(c, "OnDestroy");
                }
                c.Detach();
            }
            MarkDestroyed();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken;
        internal bool running;
        internal bool started;
        internal bool dying;

        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return (object)gameObject == null ? base.name : gameObject.name; }
            set
            {
                if ((object)gameObject == null)
                {
                    base.name = value;
                }
                else
                {
                    gameObject.name = value;
                }
            }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        /// <summary>Runs Awake / OnEnable / OnDisable as the object's state now asks.</summary>
        internal void Refresh()
        {
            if (destroyed || (object)gameObject == null)
            {
                return;
            }
            bool active = !dying && gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                EngineHost.Call(this, "Awake");
            }
            var mb = this as MonoBehaviour;
            if (!active && mb != null)
            {
                mb.StopAllRoutines();
            }
            var behaviour = this as Behaviour;
            bool run = active && (behaviour == null || behaviour.enabledValue);
            if (run != running)
            {
                running = run;
                EngineHost.Call(this, run ? "OnEnable" : "OnDisable");
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            if (this is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + name + "'.");
                return;
            }
            dying = true;
            Refresh();
            if (awoken)
            {
                EngineHost.Call(this, "OnDestroy");
            }
            Detach();
        }

        internal void Detach()
        {
            gameObject?.components.Remove(this);
            EngineHost.components.Remove(this);
            MarkDestroyed();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue != value)
                {
                    enabledValue = value;
                    Refresh();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield; null if the object is inactive (as Unity).</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineHost.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in EngineHost.coroutines)
            {
                if (co.owner == this && co.routine == routine)
                {
                    co.done = true;
                }
            }
        }

        internal void StopAllRoutines()
        {
            foreach (Coroutine co in EngineHost.coroutines)
            {
                if (co.owner == this)
                {
                    co.done = true;
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Resumes after LateUpdate of the frame it was yielded in (or the next frame's, if yielded between frames).</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A running routine. Yield null (or anything unknown): resume after Update of a later frame;
    /// WaitForSeconds: after Update once that much time has passed; WaitForEndOfFrame: see there;
    /// a Coroutine: once it has finished; an IEnumerator: run it nested, go on when it ends.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;
        private int yieldFrame;
        private double resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Advance()
        {
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                var nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = top.Current;
                yieldFrame = EngineHost.frame;
                var wait = waitingOn as WaitForSeconds;
                if (wait != null)
                {
                    resumeAt = EngineHost.time + wait.seconds;
                }
                return;
            }
            done = true;
            foreach (Coroutine waiting in EngineHost.coroutines.ToArray())
            {
                if (waiting.waitingOn == this && !waiting.done)
                {
                    waiting.Advance();
                }
            }
        }

        internal bool Ready(bool endOfFrame)
        {
            if (waitingOn is WaitForEndOfFrame || endOfFrame)
            {
                return endOfFrame && waitingOn is WaitForEndOfFrame;
            }
            if (waitingOn is WaitForSeconds)
            {
                return EngineHost.time >= resumeAt - 1e-6;
            }
            var other = waitingOn as Coroutine;
            if (other != null)
            {
                return other.done;
            }
            return yieldFrame < EngineHost.frame;
        }
    }
}
