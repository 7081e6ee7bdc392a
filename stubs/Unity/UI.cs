// Stand-in for the Unity engine: UnityEvents, UGUI (graphics, selectables, layout), the event
// system's raycasts and input step, and TextMeshPro text with links.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        internal virtual void Click() { }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
        internal override void Click() { onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool state;

        public bool isOn
        {
            get { return state; }
            set
            {
                if (state == value) return;
                state = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) { state = value; }
        internal override void Click() { isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float minValue = 0f, maxValue = 1f;
        float current;

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }

        public void SetValueWithoutNotify(float v) { current = Mathf.Clamp(v, minValue, maxValue); }
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition = 1f;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    // Stacks its active children top-down, each across its width at its preferred height.
    public class VerticalLayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset();
        public float spacing;

        internal void Rebuild()
        {
            float y = padding.top;
            foreach (Transform c in transform.children)
            {
                if (!c.gameObject.activeSelf) continue;
                RectTransform rt = (RectTransform)c;
                float h = LayoutUtility.GetPreferredHeight(rt);
                rt.anchorMin = new Vector2(0f, 1f);
                rt.anchorMax = new Vector2(1f, 1f);
                rt.pivot = new Vector2(0.5f, 1f);
                rt.sizeDelta = new Vector2(-(padding.left + padding.right), h);
                rt.anchoredPosition = new Vector2((padding.left - padding.right) / 2f, -y);
                y += h + spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : Behaviour { }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            foreach (Transform c in layoutRoot.children) ForceRebuildLayoutImmediate((RectTransform)c);
            // In this stub, only a VerticalLayoutGroup is laid out, and a HorizontalLayoutGroup is
            // left as it is; Unity's rebuild lays out every layout group under the root.
            VerticalLayoutGroup g = layoutRoot.GetComponent<VerticalLayoutGroup>();
            if (g != null) g.Rebuild();
        }
    }

    public static class LayoutUtility
    {
        // A text's preferred height, a vertical group's stacked children, else the rect's height.
        public static float GetPreferredHeight(RectTransform rect)
        {
            TMP_Text text = rect.GetComponent<TMP_Text>();
            if (text != null) return text.preferredHeight;
            VerticalLayoutGroup g = rect.GetComponent<VerticalLayoutGroup>();
            if (g == null) return rect.rect.height;
            List<Transform> shown = rect.children.Where(c => c.gameObject.activeSelf).ToList();
            return g.padding.top + g.padding.bottom + shown.Sum(c => GetPreferredHeight((RectTransform)c)) + g.spacing * Math.Max(0, shown.Count - 1);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem
    {
        /// <summary>
        /// In this stub, EventSystem is a plain class with one static instance that always exists;
        /// in Unity it is a component, and current stays null until one is enabled in a scene.
        /// </summary>
        public static EventSystem current = new EventSystem();
        Selectable pressed;

        // Active graphics with raycastTarget under the point, not under a CanvasGroup that blocks no
        // raycasts; topmost (drawn last) first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject go in Engine.All())
                if (go.live && go.components.Any(c => c is Graphic g && g.on && g.raycastTarget)
                    && ((RectTransform)go.transform).Contains(eventData.position) && !Blocked(go))
                    raycastResults.Insert(0, new RaycastResult { gameObject = go });
        }

        static bool Blocked(GameObject go)
        {
            for (Transform t = go.transform; !ReferenceEquals(t, null); t = t.parent)
            {
                CanvasGroup g = t.gameObject.GetComponent<CanvasGroup>();
                if (g != null && g.on && !g.blocksRaycasts) return true;
            }
            return false;
        }

        Selectable Hit()
        {
            List<RaycastResult> hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, hits);
            Selectable s = hits.Count > 0 ? hits[0].gameObject.GetComponentInParent<Selectable>() : null;
            return s != null && s.interactable && s.isActiveAndEnabled ? s : null;
        }

        // The input module: a press and release of the left button on the same selectable clicks it;
        // a slider held by the left button follows the pointer's x.
        internal void Step()
        {
            if (Input.down[0]) pressed = Hit();
            if (pressed is Slider slider && (Input.held[0] || Input.up[0]) && slider.interactable)
            {
                RectTransform rt = (RectTransform)slider.transform;
                Rect r = rt.rect;
                float x = Input.mousePosition.x - (rt.position.x + r.xMin);
                slider.value = slider.minValue + (slider.maxValue - slider.minValue) * Mathf.Clamp01(x / r.width);
            }
            if (Input.up[0])
            {
                if (pressed != null && ReferenceEquals(Hit(), pressed)) pressed.Click();
                pressed = null;
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        // A fixed height per text line.
        public const float lineHeight = 20f;
        string content = "";

        public string text
        {
            get { return content; }
            set { content = value != null ? value : ""; }
        }

        /// <summary>
        /// In this stub, the height counts only newline characters at a fixed line height, with no
        /// font or wrapping; TextMeshPro measures the laid-out text.
        /// </summary>
        public float preferredHeight { get { return content == "" ? 0f : (content.Count(c => c == '\n') + 1) * lineHeight; } }

        public TMP_TextInfo textInfo
        {
            get
            {
                return new TMP_TextInfo
                {
                    linkInfo = Regex.Matches(content, "<link=\"([^\"]*)\">").Select(m => new TMP_LinkInfo { id = m.Groups[1].Value }).ToArray()
                };
            }
        }
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo;
        public int linkCount { get { return linkInfo.Length; } }
    }

    public struct TMP_LinkInfo
    {
        internal string id;
        public string GetLinkID() { return id; }
    }

    public static class TMP_TextUtilities
    {
        // The text's rect split top-down into equal bands, one per link; -1 outside.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            RectTransform rt = text.rectTransform;
            int links = text.textInfo.linkCount;
            if (links == 0 || !rt.Contains(position)) return -1;
            Vector3[] c = new Vector3[4];
            rt.GetWorldCorners(c);
            float band = (c[1].y - c[0].y) / links;
            // In this stub, the camera is ignored, and the index depends only on the link count
            // and the point's height in the rect; TextMeshPro tests the point against the drawn
            // characters of each link.
            return Math.Min(links - 1, (int)((c[1].y - position.y) / band));
        }
    }
}
