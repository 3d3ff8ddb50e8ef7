// A stand-in for the Unity engine, not the engine: no rendering and no physics engine, only the state and
// look-ups that the scripts use; the host program moves the bodies and calls the physics callbacks.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;
    }

    public class Collision
    {
        public GameObject gameObject;

        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color;

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public static class Physics
    {
        // True when the object of any enabled collider in the scene lies within radius of position.
        public static bool CheckSphere(Vector3 position, float radius)
        {
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.enabled && Vector3.Magnitude(collider.transform.position - position) <= radius)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        // Pauses the editor; a player has none to pause.
        public static void Break()
        {
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public static class Input
    {
        // The key the host says was released in this frame, or null.
        public static string releasedKey;

        public static bool GetKeyUp(string name)
        {
            return name == releasedKey;
        }
    }
}
