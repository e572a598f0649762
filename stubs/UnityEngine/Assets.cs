// Stand-in for the Unity engine: asset types (ScriptableObject, Sprite, Texture2D, TextAsset, AudioClip); no pixels or sound.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        /// <summary>
        /// No Awake or OnEnable is sent to the new instance here, unlike Unity, which calls them on
        /// creation.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        /// The sprite takes its texture's name.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // pixelsPerUnit is not stored here, unlike Unity.
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }

        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }


        public override string ToString() { return text; }
    }

    public class AudioClip : Object
    {
    }
}
