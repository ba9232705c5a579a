// Stand-in for the Unity engine's built-in components (renderers, camera, 2D physics, particle
// system): not Unity, only the members the game's scripts call. Renderers only hold state;
// the physics and particles are simulated by Host each frame.
using System;

namespace UnityEngine
{
    public class Material
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    /// <summary>
    /// A blank sprite: there is no art.
    /// </summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteMaskInteraction maskInteraction;
    }

    public class CanvasRenderer : Component
    {
        float alpha = 1f;

        public void SetAlpha(float alpha)
        {
            this.alpha = alpha;
        }

        public float GetAlpha()
        {
            return alpha;
        }
    }

    /// <summary>
    /// An orthographic camera over Screen.width and Screen.height; Camera.main is the first active
    /// one tagged MainCamera.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject gameObject in Host.objects)
                {
                    if (gameObject.tag == "MainCamera" && gameObject.activeInHierarchy && gameObject.GetComponent<Camera>() != null)
                    {
                        return gameObject.GetComponent<Camera>();
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            return new Vector3(transform.position.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                transform.position.y + (position.y - Screen.height / 2f) * unitsPerPixel,
                transform.position.z + position.z);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>
    /// 1 x 1, scaled with its object.
    /// </summary>
    public class BoxCollider2D : Collider2D { }

    /// <summary>
    /// Radius 0.5, scaled with the larger of its object's x and y scale.
    /// </summary>
    public class CircleCollider2D : Collider2D { }

    public struct ContactPoint2D
    {
        public Collider2D collider;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
    }

    /// <summary>
    /// Play emits main.maxParticles particles at once at its position, with a small random
    /// velocity; each lives main.startLifetime seconds and moves by its velocity each frame.
    /// </summary>
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float remainingLifetime;
        }

        public struct MainModule
        {
            public int maxParticles;
            public float startLifetime;
            public bool playOnAwake;
        }

        public MainModule main = new MainModule { maxParticles = 1000, startLifetime = 5f, playOnAwake = true };
        Particle[] live = new Particle[0];

        void Awake()
        {
            if (main.playOnAwake)
            {
                Play();
            }
        }

        public void Play()
        {
            live = new Particle[main.maxParticles];
            for (int i = 0; i < live.Length; i++)
            {
                live[i].position = transform.position;
                live[i].velocity = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f);
                live[i].remainingLifetime = main.startLifetime;
            }
        }

        void Update()
        {
            int alive = 0;
            for (int i = 0; i < live.Length; i++)
            {
                live[i].remainingLifetime -= Time.deltaTime;
                live[i].position += live[i].velocity * Time.deltaTime;
                if (live[i].remainingLifetime > 0)
                {
                    live[alive++] = live[i];
                }
            }
            Array.Resize(ref live, alive);
        }

        public int GetParticles(Particle[] particles)
        {
            int count = Math.Min(particles.Length, live.Length);
            Array.Copy(live, particles, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            live = new Particle[size];
            Array.Copy(particles, live, size);
        }

        public bool IsAlive()
        {
            return live.Length > 0;
        }
    }
}
