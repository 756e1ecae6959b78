// Stand-in for the Unity engine (UnityEngine): cameras, renderers, colliders, wheels, rigidbodies, particles, Android bridge; they hold state and draw nothing.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public float depth, nearClipPlane = 0.3f, farClipPlane = 1000f, fieldOfView = 60f, orthographicSize = 5f;
        public bool orthographic;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // The first enabled Camera on an active object.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.AllObjects)
                {
                    if (!go.active) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public Rect pixelRect =>
            new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

        // Half extents of the view at distance z in front of the camera.
        Vector2 HalfSize(float z)
        {
            Rect pr = pixelRect;
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * pr.width / pr.height, h);
        }

        // Screen pixels (origin bottom-left), z = distance along the camera's forward axis.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Rect pr = pixelRect;
            Vector2 half = HalfSize(p.z);
            Vector3 local = new Vector3(((p.x - pr.x) / pr.width * 2f - 1f) * half.x, ((p.y - pr.y) / pr.height * 2f - 1f) * half.y, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Rect pr = pixelRect;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            Vector2 half = HalfSize(local.z);
            return new Vector3(pr.x + (local.x / half.x + 1f) * 0.5f * pr.width, pr.y + (local.y / half.y + 1f) * 0.5f * pr.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(o, orthographic ? transform.rotation * Vector3.forward : o - transform.position);
        }
    }

    public class GUILayer : Behaviour { }
    public class GUIElement : Behaviour { }

    public class GUITexture : GUIElement
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;
        public Texture texture;
    }

    public class Projector : Behaviour { }

    // The glow around a light; looked up by its type name.
    public class Halo : Behaviour { }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats;

        // Created on first use, one blank Material.
        public Material[] materials
        {
            get { if (mats == null || mats.Length == 0) mats = new[] { new Material((Shader)null) }; return mats; }
            set { mats = value; }
        }

        bool shared;

        // As in Unity, the first read after a material is set gives this renderer its own copy.
        public Material material
        {
            get { if (shared) { materials[0] = new Material(materials[0]); shared = false; } return materials[0]; }
            set { materials[0] = value; shared = true; }
        }

        // A unit cube scaled and turned as the object.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Quaternion q = transform.rotation;
                Vector3 ax = q * new Vector3(s.x, 0f, 0f), ay = q * new Vector3(0f, s.y, 0f), az = q * new Vector3(0f, 0f, s.z);
                Vector3 size = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(transform.position, size);
            }
        }
    }

    public class TrailRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }

    public struct JointSpring { public float spring, damper; }

    public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }

    public struct WheelHit
    {
        public Vector3 point, normal;
    }

    // Always on the ground: the contact point lies one radius below the wheel's centre.
    public class WheelCollider : Collider
    {
        public float brakeTorque, radius = 0.5f, suspensionDistance = 0.3f;
        public JointSpring suspensionSpring;
        public WheelFrictionCurve sidewaysFriction;
        public bool isGrounded => true;

        public bool GetGroundHit(out WheelHit hit)
        {
            Vector3 up = transform.up;
            hit = new WheelHit { point = transform.position - up * radius, normal = up };
            return true;
        }
    }

    // Forces added during a frame change the velocity at the next fixed step (dv = F/m dt); velocity moves the
    // position; no gravity, no collisions.
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity, angularVelocity, centerOfMass;
        public bool isKinematic;
        Vector3 force;

        public void AddForce(Vector3 f) { force += f; }

        public Vector3 GetPointVelocity(Vector3 worldPoint) =>
            velocity + Vector3.Cross(angularVelocity, worldPoint - transform.TransformPoint(centerOfMass));

        internal override void EngineFixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            if (!isKinematic)
            {
                velocity += force / mass * dt;
                transform.position += velocity * dt;
            }
            force = Vector3.zero;
        }
    }

    // Plays (with its child systems) until stopped; emits nothing.
    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        public bool enableEmission = true;
        bool playing;
        public bool isPlaying => playing;

        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = true; }
        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playing = false; }
        public void Clear() { }
    }

    // No Java here: calls do nothing and return default values.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string method, params object[] args) { }
        public T Call<T>(string method, params object[] args) => default;
        public T Get<T>(string field) => default;
        public T GetStatic<T>(string field) => default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
