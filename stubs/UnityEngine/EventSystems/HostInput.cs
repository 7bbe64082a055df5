// Stand-in for the touch input a player gives: the host clicks or drags an object, or presses an on-screen GUI button.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class HostInput
    {
        // Enter, down, up, click, exit as a tap on the object; false when it cannot be hit or nothing handled it.
        public static bool Click(GameObject go)
        {
            if (!CanHit(go))
            {
                return false;
            }
            PointerEventData data = NewPointer(go);
            Enter(go, data);
            GameObject pressed = Press(go, data);
            if (pressed != null)
            {
                Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
                if (pressed == FindHandler<IPointerClickHandler>(go))
                {
                    Send<IPointerClickHandler>(pressed, h => h.OnPointerClick(data));
                }
            }
            Exit(go, data);
            return pressed != null;
        }

        // Press on the object, begin a drag there, move by screenDelta in steps with a frame between steps, release.
        public static bool Drag(GameObject go, Vector2 screenDelta, int steps = 10)
        {
            if (!CanHit(go))
            {
                return false;
            }
            steps = Math.Max(1, steps);
            PointerEventData data = NewPointer(go);
            Vector2 start = data.position;
            Enter(go, data);
            GameObject pressed = Press(go, data);
            GameObject dragged = FindHandler<IDragHandler>(go);
            if (dragged != null)
            {
                Send<IInitializePotentialDragHandler>(dragged, h => h.OnInitializePotentialDrag(data));
                Send<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
            }
            for (int i = 1; i <= steps; i++)
            {
                Engine.Frame();
                Vector2 next = start + screenDelta * ((float)i / steps);
                data.position = next;
                if (dragged != null && dragged.activeInHierarchy)
                {
                    Send<IDragHandler>(dragged, h => h.OnDrag(data));
                }
            }
            // The pointer rests a moment before it is lifted, as a finger does.
            Engine.Run(0.1f);
            if (pressed != null)
            {
                Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            }
            GameObject dropTarget = FindHandler<IDropHandler>(go);
            if (dropTarget != null)
            {
                Send<IDropHandler>(dropTarget, h => h.OnDrop(data));
            }
            if (dragged != null)
            {
                Send<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
            }
            Exit(go, data);
            return pressed != null || dragged != null;
        }

        // The next GUI.Button with this label answers true.
        public static void ClickGUI(string label)
        {
            GUI.QueueClick(label);
        }

        // Active in the hierarchy and, where the object has a Graphic, an enabled one taking raycasts at that point.
        private static bool CanHit(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            Graphic[] graphics = go.GetComponents<Graphic>();
            if (graphics.Length == 0)
            {
                return true;
            }
            Vector2 point = ScreenMapping.WorldToScreen(go.transform.position);
            foreach (Graphic graphic in graphics)
            {
                if (!graphic.isActiveAndEnabled || !graphic.raycastTarget)
                {
                    continue;
                }
                Image image = graphic as Image;
                if (image == null || image.IsRaycastLocationValid(point, null))
                {
                    return true;
                }
            }
            return false;
        }

        private static PointerEventData NewPointer(GameObject go)
        {
            PointerEventData data = new PointerEventData(null);
            data.position = ScreenMapping.WorldToScreen(go.transform.position);
            data.pressPosition = data.position;
            data.pointerEnter = go;
            return data;
        }

        // Down to the nearest object (itself or an ancestor) that handles it, else the nearest click handler is pressed.
        private static GameObject Press(GameObject go, PointerEventData data)
        {
            GameObject pressed = FindHandler<IPointerDownHandler>(go);
            if (pressed != null)
            {
                Send<IPointerDownHandler>(pressed, h => h.OnPointerDown(data));
            }
            else
            {
                pressed = FindHandler<IPointerClickHandler>(go);
            }
            return pressed;
        }

        private static void Enter(GameObject go, PointerEventData data)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Send<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));
            }
        }

        private static void Exit(GameObject go, PointerEventData data)
        {
            if (go == null)
            {
                return;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Send<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(data));
            }
        }

        private static GameObject FindHandler<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (HandlersOf<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static List<T> HandlersOf<T>(GameObject go) where T : class
        {
            List<T> handlers = new List<T>();
            if (go == null)
            {
                return handlers;
            }
            foreach (Component c in go.GetComponents<Component>())
            {
                T handler = c as T;
                Behaviour behaviour = c as Behaviour;
                if (handler != null && (behaviour == null || behaviour.isActiveAndEnabled))
                {
                    handlers.Add(handler);
                }
            }
            return handlers;
        }

        private static void Send<T>(GameObject go, Action<T> call) where T : class
        {
            foreach (T handler in HandlersOf<T>(go))
            {
                // As in the engine, a failing handler is logged and the others still run.
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
