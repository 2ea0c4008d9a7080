using Assets.Game.UI.Controls;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What the scene editor would do: objects, components, texts, buttons and the handlers the
    /// Inspector wires. Art is blank.
    /// </summary>
    public static class Kit
    {
        public static GameObject Obj(Transform parent, string name, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (!active)
                go.SetActive(false);
            if (parent != null)
                go.transform.SetParent(parent, false);
            return go;
        }

        public static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        public static T Add<T>(Transform parent, string name, bool active = true) where T : Component
        {
            return Obj(parent, name, active).AddComponent<T>();
        }

        public static Sprite Sprite(string name)
        {
            return new Sprite { name = name };
        }

        public static Sprite[] Sprites(string name, int count)
        {
            var sprites = new Sprite[count];
            for (var i = 0; i < count; i++)
                sprites[i] = Sprite(name + "_" + i);
            return sprites;
        }

        public static Image Image(Transform parent, string name, bool active = true)
        {
            return Add<Image>(parent, name, active);
        }

        // An image with blank art of its own name, which `show` lists while it is enabled.
        public static Image Picture(Transform parent, string name, bool active = true)
        {
            var image = Image(parent, name, active);
            image.sprite = Sprite(name);
            return image;
        }

        /// <summary>
        /// A text; a translated one carries a TextMargin and is named after its key.
        /// </summary>
        public static TextMeshProUGUI Text(Transform parent, string name, string text = "", bool translated = false)
        {
            var label = Add<TextMeshProUGUI>(parent, name);
            label.text = text;
            if (translated)
                Add<TextMargin>(label.gameObject);
            return label;
        }

        /// <summary>
        /// A button routed by ButtonBehaviour to its frame; a label key adds a translated text,
        /// a handler is the listener the Inspector wires.
        /// </summary>
        public static Button Button(Transform parent, string name, string labelKey = null, UnityAction handler = null, bool active = true)
        {
            var go = Obj(parent, name, active);
            Add<Image>(go);
            var button = Add<Button>(go);
            Add<ButtonBehaviour>(go);
            if (labelKey != null)
                Text(go.transform, labelKey, labelKey, true);
            if (handler != null)
                button.onClick.AddPersistentListener(handler);
            return button;
        }

        public static Transform Point(Transform parent, string name, float x, float y)
        {
            var go = Obj(parent, name);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go.transform;
        }
    }
}
