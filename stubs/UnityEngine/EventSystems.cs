// Stand-in for the Unity engine's event system: pointer events sent to the nearest handler, with full-screen blockers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button;
        public Vector2 position;
    }

    /// <summary>Stand-in only: hands the host's pointer input to the objects, as the engine's raycast and event system would.</summary>
    public static class EventSystem
    {
        /// <summary>A click aimed at target; returns the object that handled it, or null.</summary>
        public static GameObject Click(GameObject target, PointerEventData.InputButton button)
        {
            GameObject hit = Raycast(target);
            var data = new PointerEventData { button = button, position = Input.mousePosition };
            return Send<IPointerClickHandler>(hit, h => h.OnPointerClick(data));
        }

        public static GameObject Enter(GameObject target)
        {
            var data = new PointerEventData { position = Input.mousePosition };
            return Send<IPointerEnterHandler>(Raycast(target), h => h.OnPointerEnter(data));
        }

        static GameObject Send<T>(GameObject target, System.Action<T> call)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count == 0) continue;
                foreach (T h in handlers) call(h);
                return t.gameObject;
            }
            return null;
        }

        /// <summary>An active full-screen raycast target drawn above the target catches the pointer instead.</summary>
        static GameObject Raycast(GameObject target)
        {
            var order = new List<GameObject>();
            foreach (GameObject root in Engine.sceneRoots) Walk(root, order);
            long targetKey = DrawKey(target, order);
            GameObject best = target;
            long bestKey = targetKey;
            foreach (GameObject go in order)
            {
                var graphic = go.GetComponent<UI.Graphic>();
                if (graphic == null || !graphic.raycastTarget || !graphic.isActiveAndEnabled) continue;
                // Only a graphic that stretches over its parent and sits at most one level below a
                // scene root can take the pointer from the target here. Unity's raycaster tests
                // every raycast-target graphic under the pointer position, whatever its size or
                // depth.
                if (!((RectTransform)go.transform).stretchesOverParent || go.transform.parent != null && go.transform.parent.parent != null) continue;
                if (IsUnder(target, go)) continue;
                long key = DrawKey(go, order);
                if (key > bestKey) { best = go; bestKey = key; }
            }
            return best;
        }

        static void Walk(GameObject go, List<GameObject> order)
        {
            if (!go.activeInHierarchy) return;
            order.Add(go);
            foreach (Transform child in go.transform.children) Walk(child.gameObject, order);
        }

        static bool IsUnder(GameObject go, GameObject ancestor)
        {
            for (Transform t = go.transform; t != null; t = t.parent) if (t.gameObject == ancestor) return true;
            return false;
        }

        static long DrawKey(GameObject go, List<GameObject> order)
        {
            int sorting = 0;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Canvas c = t.gameObject.GetComponent<Canvas>();
                if (c != null && c.overrideSorting) { sorting = c.sortingOrder; break; }
            }
            return ((long)sorting << 32) + order.IndexOf(go);
        }
    }
}
