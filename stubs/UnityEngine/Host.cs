// Stand-in for the Unity engine's player loop: not Unity. The host (the example, or a test)
// builds a scene in code and calls Frame; each frame is 1/60 s: the ad SDKs' late callbacks,
// Awake and Start, 2D physics, Update, coroutines, then the frame's Destroy calls take effect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 60f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static double time;
        static int frame;
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<GameObject> pendingDestroy = new List<GameObject>();
        static List<Action> later = new List<Action>();
        static Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();
        static readonly Dictionary<string, Dictionary<Type, Action<Component, object>>> messages = new Dictionary<string, Dictionary<Type, Action<Component, object>>>();

        /// <summary>
        /// What the viewer does with the next video an ad SDK shows.
        /// </summary>
        public static ShowResult viewer = ShowResult.Finished;

        /// <summary>
        /// Drops every object and all engine and SDK state, as loading a new scene in a new run.
        /// </summary>
        public static void NewScene()
        {
            objects = new List<GameObject>();
            coroutines = new List<Coroutine>();
            pendingDestroy = new List<GameObject>();
            later = new List<Action>();
            touching = new Dictionary<(Collider2D, Collider2D), bool>();
            time = 0;
            frame = 0;
            viewer = ShowResult.Finished;
            Application.quitRequested = false;
            Input.ReleaseTouch();
            Advertisement.Reset();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
            GoogleMobileAds.Api.BannerView.views = 0;
            IronSource.Reset();
        }

        public static void Run(float seconds)
        {
            for (int frames = (int)Math.Round(seconds / FrameTime); frames > 0 && !Application.quitRequested; frames--)
            {
                Frame();
            }
        }

        /// <summary>
        /// Unlike Unity, no FixedUpdate, LateUpdate, OnEnable or OnDisable messages are sent, and
        /// 2D physics steps exactly once per frame, after Start and before Update, rather than at a
        /// fixed rate.
        /// </summary>
        public static void Frame()
        {
            frame++;
            time += FrameTime;
            List<Action> due = later;
            later = new List<Action>();
            foreach (Action action in due)
            {
                Guard(action);
            }
            List<Component> active = ActiveComponents();
            foreach (Component component in active)
            {
                Awake(component);
            }
            foreach (Component component in active)
            {
                if (!component.started && IsEnabled(component))
                {
                    component.started = true;
                    Send(component, "Start");
                }
            }
            Physics(active);
            Dictionary<Type, Action<Component, object>> update = Receivers("Update");
            foreach (Component component in ActiveComponents())
            {
                if (component.started && IsEnabled(component) && !component.destroyed)
                {
                    Send(update, "Update", component, null);
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.stopped = true;
                }
                else if (!coroutine.stopped && frame > coroutine.lastFrame && time >= coroutine.resumeAt)
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(coroutine => coroutine.stopped);
            List<GameObject> destroying = pendingDestroy;
            pendingDestroy = new List<GameObject>();
            foreach (GameObject gameObject in destroying)
            {
                gameObject.transform.SetParentOnly(null);
                MarkDestroyed(gameObject);
            }
            objects.RemoveAll(gameObject => gameObject.destroyed);
        }

        /// <summary>
        /// Sends a message, such as OnApplicationFocus, to every behaviour of every active object.
        /// </summary>
        public static void SendToAll(string message, object argument)
        {
            foreach (Component component in ActiveComponents())
            {
                Send(component, message, argument);
            }
        }

        /// <summary>
        /// Runs the action at the start of the next frame, as an SDK's callback after its video.
        /// </summary>
        internal static void Later(Action action)
        {
            later.Add(action);
        }

        static List<Component> ActiveComponents()
        {
            List<Component> active = new List<Component>();
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (!gameObject.destroyed && gameObject.activeInHierarchy)
                {
                    active.AddRange(gameObject.components);
                }
            }
            return active;
        }

        static bool IsEnabled(Component component)
        {
            return !(component is Behaviour behaviour) || behaviour.enabled;
        }

        static void Awake(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                Send(component, "Awake");
            }
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Calls the named method, private ones too, as Unity's messages do.
        /// </summary>
        static void Send(Component component, string message, object argument = null)
        {
            Send(Receivers(message), message, component, argument);
        }

        static Dictionary<Type, Action<Component, object>> Receivers(string message)
        {
            if (!messages.TryGetValue(message, out Dictionary<Type, Action<Component, object>> receivers))
            {
                receivers = new Dictionary<Type, Action<Component, object>>();
                messages[message] = receivers;
            }
            return receivers;
        }

        static void Send(Dictionary<Type, Action<Component, object>> receivers, string message, Component component, object argument)
        {
            Type type = component.GetType();
            if (!receivers.TryGetValue(type, out Action<Component, object> send))
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    // Compiled once per type and message: invoking by reflection every frame is slow.
                    ParameterExpression target = Expression.Parameter(typeof(Component));
                    ParameterExpression value = Expression.Parameter(typeof(object));
                    ParameterInfo[] parameters = method.GetParameters();
                    Expression call = Expression.Call(Expression.Convert(target, type), method,
                        parameters.Length == 0 ? new Expression[0] : new Expression[] { Expression.Convert(value, parameters[0].ParameterType) });
                    send = Expression.Lambda<Action<Component, object>>(call, target, value).Compile();
                }
                receivers[type] = send;
            }
            if (send != null)
            {
                try
                {
                    send(component, argument);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.ToString());
                }
            }
        }

        static void SendTo(GameObject gameObject, string message, object argument)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                Send(component, message, argument);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Runs to the next yield: null waits a frame, WaitForSeconds counts game time.
        /// </summary>
        static void Step(Coroutine coroutine)
        {
            bool more = false;
            Guard(() => more = coroutine.routine.MoveNext());
            if (!more)
            {
                coroutine.stopped = true;
                return;
            }
            coroutine.lastFrame = frame;
            // Any yield other than WaitForSeconds resumes next frame, a started Coroutine too,
            // unlike Unity, which waits for a yielded coroutine to finish.
            coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? time + wait.seconds - 1e-6 : 0;
        }

        /// <summary>
        /// The game destroys whole objects only.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            // Destroying a component throws InvalidCastException here, unlike Unity, which removes
            // just that component.
            pendingDestroy.Add((GameObject)obj);
        }

        static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in gameObject.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        /// <summary>
        /// Clones the object with its children into a new root; references into the cloned tree
        /// point at the clones. An active clone gets Awake at once.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> clones = new Dictionary<Object, Object>();
            GameObject root = CloneTree(original, null, clones);
            root.transform.localPosition = original.transform.position;
            foreach (Object clone in clones.Values)
            {
                if (clone is Component component && !(clone is Transform))
                {
                    Remap(component, clones);
                }
            }
            foreach (Object clone in clones.Values)
            {
                if (clone is GameObject gameObject && gameObject.activeInHierarchy)
                {
                    foreach (Component component in gameObject.components.ToArray())
                    {
                        Awake(component);
                    }
                }
            }
            return root;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> clones)
        {
            // Copies every field, private and unserialized ones too, and the clone shares any List
            // with the original; Unity rebuilds the clone from serialized fields only and copies
            // serialized lists.
            GameObject copy = (GameObject)original.Copy();
            clones[original] = copy;
            copy.components = new List<Component>();
            foreach (Component component in original.components)
            {
                Component clone = (Component)component.Copy();
                clone.gameObject = copy;
                clone.awoken = false;
                clone.started = false;
                copy.components.Add(clone);
                clones[component] = clone;
            }
            copy.transform = (Transform)clones[original.transform];
            copy.transform.children = new List<Transform>();
            copy.transform.SetParentOnly(parent);
            objects.Add(copy);
            foreach (Transform child in original.transform.children)
            {
                CloneTree(child.gameObject, copy.transform, clones);
            }
            return copy;
        }

        static void Remap(Component component, Dictionary<Object, Object> clones)
        {
            for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    if (value is Object obj && clones.TryGetValue(obj, out Object clone))
                    {
                        field.SetValue(component, clone);
                    }
                    else if (value is Array array)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy.GetValue(i) is Object element && clones.TryGetValue(element, out Object elementClone))
                            {
                                copy.SetValue(elementClone, i);
                            }
                        }
                        field.SetValue(component, copy);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the rigidbodies, then sends the contact messages of overlapping enabled colliders:
        /// OnCollisionEnter2D and then OnCollisionStay2D when neither is a trigger, else
        /// OnTriggerEnter2D and OnTriggerExit2D; both sides get them.
        /// </summary>
        static void Physics(List<Component> active)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Component component in active)
            {
                if (component is Rigidbody2D body)
                {
                    // Bodies only move by their velocity, with no gravity or collision response,
                    // and contacts need no Rigidbody2D, unlike Unity.
                    body.transform.position += (Vector3)body.velocity * FrameTime;
                }
                else if (component is Collider2D collider && collider.enabled)
                {
                    colliders.Add(collider);
                }
            }
            Dictionary<(Collider2D, Collider2D), bool> now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (colliders[i].gameObject != colliders[j].gameObject && Overlap(colliders[i], colliders[j]))
                    {
                        now[(colliders[i], colliders[j])] = colliders[i].isTrigger || colliders[j].isTrigger;
                    }
                }
            }
            // OnTriggerStay2D and OnCollisionExit2D are never sent, unlike Unity; a trigger pair
            // that turns into a solid pair gets OnTriggerExit2D and then OnCollisionEnter2D.
            foreach (KeyValuePair<(Collider2D, Collider2D), bool> pair in touching)
            {
                if (pair.Value && (!now.TryGetValue(pair.Key, out bool trigger) || !trigger))
                {
                    SendBoth(pair.Key, "OnTriggerExit2D", false);
                }
            }
            foreach (KeyValuePair<(Collider2D, Collider2D), bool> pair in now)
            {
                bool already = touching.TryGetValue(pair.Key, out bool wasTrigger) && wasTrigger == pair.Value;
                if (pair.Value && !already)
                {
                    SendBoth(pair.Key, "OnTriggerEnter2D", false);
                }
                else if (!pair.Value)
                {
                    SendBoth(pair.Key, already ? "OnCollisionStay2D" : "OnCollisionEnter2D", true);
                }
            }
            touching = now;
        }

        static void SendBoth((Collider2D, Collider2D) pair, string message, bool collision)
        {
            if (!pair.Item1.destroyed)
            {
                SendTo(pair.Item1.gameObject, message, collision ? Contact(pair.Item2) : pair.Item2);
            }
            if (!pair.Item2.destroyed)
            {
                SendTo(pair.Item2.gameObject, message, collision ? Contact(pair.Item1) : pair.Item1);
            }
        }

        static Collision2D Contact(Collider2D other)
        {
            // Only the collider is set on the collision and its one contact point; Unity also
            // gives points, normals and velocities.
            return new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { collider = other } } };
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D && b is CircleCollider2D)
            {
                Vector2 apart = a.transform.position - b.transform.position;
                return Math.Sqrt(apart.x * apart.x + apart.y * apart.y) < Radius(a) + Radius(b);
            }
            if (a is CircleCollider2D)
            {
                return Overlap(b, a);
            }
            // Shapes come only from position and lossy scale, as boxes of side 1 and circles of
            // diameter 1 before scaling, with rotation ignored; Unity also uses each collider's
            // size, radius and offset.
            Vector2 center = a.transform.position;
            Vector2 half = new Vector2(Math.Abs(a.transform.lossyScale.x) / 2f, Math.Abs(a.transform.lossyScale.y) / 2f);
            Vector2 other = b.transform.position;
            if (b is CircleCollider2D)
            {
                float dx = other.x - Mathf.Clamp(other.x, center.x - half.x, center.x + half.x);
                float dy = other.y - Mathf.Clamp(other.y, center.y - half.y, center.y + half.y);
                return Math.Sqrt(dx * dx + dy * dy) < Radius(b);
            }
            return Math.Abs(other.x - center.x) < half.x + Math.Abs(b.transform.lossyScale.x) / 2f
                && Math.Abs(other.y - center.y) < half.y + Math.Abs(b.transform.lossyScale.y) / 2f;
        }

        static float Radius(Collider2D circle)
        {
            return 0.5f * Math.Max(Math.Abs(circle.transform.lossyScale.x), Math.Abs(circle.transform.lossyScale.y));
        }
    }
}
