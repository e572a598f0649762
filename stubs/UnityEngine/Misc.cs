// Stand-in for the Unity engine: devices and services (Time, Debug, Application, Screen, Input, Camera, audio, particles, renderers, attributes).
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }

    /// Writes one line a message to the console.
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Log("Warning: " + message); }
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogException(Exception exception) { LogError(exception); }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }


    public static class Application
    {
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>
        /// This stub only logs the URL, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    /// Orthographic: the screen maps onto a world rectangle 2 * orthographicSize high, centred on the camera.
    public class Camera : Behaviour
    {
        internal static Camera _main;

        public float orthographicSize = 5f;

        /// <summary>
        /// Unity's Camera.main has no setter and picks an enabled camera tagged MainCamera. This
        /// stub returns the camera that was set, or else the first active, enabled Camera with any
        /// tag.
        /// </summary>
        public static Camera main
        {
            get
            {
                if (_main != null)
                    return _main;
                foreach (var c in Engine.LiveComponents())
                {
                    if (c is Camera cam && cam.isActiveAndEnabled)
                        return cam;
                }
                return null;
            }
            set { _main = value; }
        }

        Vector3 Centre => transform != null ? transform.position : Vector3.zero;

        float WorldHeight => 2f * orthographicSize;

        float WorldWidth => WorldHeight * Screen.width / Screen.height;

        /// <summary>
        /// This stub always maps as an unrotated orthographic camera, while Unity uses the camera's
        /// own projection and rotation. At 1280 by 720 and size 5, screen point (1280, 720) lands
        /// 8.89 right of and 5 above the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = Centre;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * WorldWidth, c.y + (p.y / Screen.height - 0.5f) * WorldHeight, c.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward); }
    }

    /// A device that keeps its clip and settings and whether it plays.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public float pitch = 1f;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// No sound plays here. isPlaying only records whether a clip is set and stays true until
        /// Stop, while Unity clears it when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }

        public void Stop() { isPlaying = false; }

    }

    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }

    public class ParticleSystem : Component
    {
        [SerializeField] MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);

        public MainModule main => new MainModule(this);

        public void Play() { }
        public void Emit(int count) { }

        public struct MainModule
        {
            readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public MinMaxCurve startLifetime
            {
                get { return _system.m_StartLifetime; }
                set { _system.m_StartLifetime = value; }
            }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constantMin, constantMax;

            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; }

            public MinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public int sortingOrder;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Behaviour { }

    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
