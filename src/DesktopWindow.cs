/*
 * Makes a UI panel behave like a desktop window inside its parent rect. A click anywhere on it
 * raises it above its siblings. Pressing on the title bar, but not on a button in it, drags the
 * window. OnMaximize switches between the saved layout and one that fills the parent. Each frame
 * Update converts the pointer into the parent's local space, moves the window during a drag while
 * keeping its whole rect inside the parent, and then advances any running maximize or restore
 * transition. A drag cannot start while the window is maximized or animating, and maximizing ends
 * any drag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class DesktopWindow : MonoBehaviour
{
    /// <summary>
    /// A press on anything under this transform can start a drag, and OnMaximize measures how far
    /// its top edge rises above the window rect.
    /// </summary>
    public RectTransform titleBar;
    public bool smooth = true;
    /// <summary>
    /// Progress gained per second of the transition, so 4 makes a maximize or restore take 0.25 s.
    /// </summary>
    public float speed = 4.0f;

    RectTransform window;
    RectTransform area;
    Canvas canvas;

    // Перетаскивание
    bool dragging;
    /// <summary>
    /// The window's anchoredPosition minus the pointer at grab time, so the window keeps the same
    /// spot under the cursor instead of snapping its pivot to it.
    /// </summary>
    Vector2 grabOffset;

    // Разворачивание на весь экран
    bool maximized;
    /// <summary>
    /// The layout captured just before maximizing; the next OnMaximize restores it.
    /// </summary>
    Vector2 savedAnchorMin, savedAnchorMax, savedPos, savedSize;

    // Плавный переход
    bool animating;
    /// <summary>
    /// Runs from 0 to 1 and is eased with SmoothStep before the start values are interpolated
    /// toward the targets.
    /// </summary>
    float progress;
    Vector2 startAnchorMin, startAnchorMax, startPos, startSize;
    Vector2 targetAnchorMin, targetAnchorMax, targetPos, targetSize;

    void Awake()
    {
        window = GetComponent<RectTransform>();
        // The parent rect is the desktop area: pointer coordinates, drag limits and the maximized
        // layout are all measured in it.
        area = window.parent.GetComponent<RectTransform>();
        // The root canvas camera is passed to the screen-to-local conversion; on a Screen Space
        // Overlay canvas it is null, which that conversion accepts.
        canvas = GetComponentInParent<Canvas>().rootCanvas;
    }

    /// <summary>
    /// Update stops running while the object is disabled and would miss the mouse release, so a
    /// window hidden mid-drag would otherwise start moving again when it is shown.
    /// </summary>
    void OnDisable()
    {
        dragging = false;
    }

    void Update()
    {
        // Указатель мыши в координатах рабочего стола
        Vector2 mouse;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(area, Input.mousePosition, canvas.worldCamera, out mouse);
        // The pointer is clamped into the area so that dragging past the edge doesn't carry the
        // grab point off the window.
        mouse.x = Mathf.Clamp(mouse.x, area.rect.xMin, area.rect.xMax);
        mouse.y = Mathf.Clamp(mouse.y, area.rect.yMin, area.rect.yMax);

        if (Input.GetMouseButtonDown(0))
        {
            // hits[0] is the frontmost UI object under the pointer, so a click on another window
            // that covers this one is ignored here.
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = Input.mousePosition;
            List<RaycastResult> hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(data, hits);

            if (hits.Count > 0)
            {
                // Нажали на окно — наверх
                if (hits[0].gameObject.transform.IsChildOf(transform))
                {
                    transform.SetAsLastSibling();

                    bool onBar = hits[0].gameObject.transform.IsChildOf(titleBar);
                    // Having a Button anywhere above the hit object, such as close or maximize,
                    // keeps that click from starting a drag.
                    bool onButton = hits[0].gameObject.GetComponentInParent<Button>() != null;

                    // Тянем только за заголовок
                    if (onBar && !onButton && !maximized && !animating)
                    {
                        dragging = true;
                        grabOffset = window.anchoredPosition - mouse;
                    }
                }
            }
        }

        if (dragging)
        {
            // newPos is a candidate anchoredPosition.
            Vector2 newPos = mouse + grabOffset;

            // Положение опоры в относительных координатах
            Vector2 anchorFrac = new Vector2(
                Mathf.Lerp(window.anchorMin.x, window.anchorMax.x, window.pivot.x),
                Mathf.Lerp(window.anchorMin.y, window.anchorMax.y, window.pivot.y));
            // anchorPos is the area-local point that anchoredPosition is measured from: the anchor
            // rectangle interpolated by the pivot. Adding it turns anchoredPosition into the
            // pivot's position in area space, where the limits can be checked.
            Vector2 anchorPos = new Vector2(
                Mathf.Lerp(area.rect.xMin, area.rect.xMax, anchorFrac.x),
                Mathf.Lerp(area.rect.yMin, area.rect.yMax, anchorFrac.y));
            Vector2 target = anchorPos + newPos;

            float w = window.rect.width;
            float h = window.rect.height;

            // These are the pivot limits that keep the whole rect inside the area. For example, an
            // area from x -500 to 500 with a window 200 wide and pivot 0.5 lets the pivot range
            // from -400 to 400.
            float minX = area.rect.xMin + window.pivot.x * w;
            float maxX = area.rect.xMax - (1 - window.pivot.x) * w;
            float minY = area.rect.yMin + window.pivot.y * h;
            float maxY = area.rect.yMax - (1 - window.pivot.y) * h;
            // A window larger than the area collapses its range, to the left limit horizontally
            // and to the top limit vertically, so the left and top edges stay pinned to the area.
            if (maxX < minX) maxX = minX;
            if (maxY < minY) minY = maxY;

            target.x = Mathf.Clamp(target.x, minX, maxX);
            target.y = Mathf.Clamp(target.y, minY, maxY);
            window.anchoredPosition = target - anchorPos;

            // The release is checked after the move, so the frame on which the button is let go
            // still positions the window.
            if (Input.GetMouseButtonUp(0)) dragging = false;
        }

        // Плавное разворачивание или сворачивание
        if (animating)
        {
            progress += Time.deltaTime * speed;
            if (progress >= 1)
            {
                progress = 1;
                animating = false;
            }
            // When progress reaches 1 the transition stops, and that last frame lands exactly on
            // the targets.
            float t = Mathf.SmoothStep(0, 1, progress);

            window.anchorMin = Vector2.Lerp(startAnchorMin, targetAnchorMin, t);
            window.anchorMax = Vector2.Lerp(startAnchorMax, targetAnchorMax, t);
            window.anchoredPosition = Vector2.Lerp(startPos, targetPos, t);
            window.sizeDelta = Vector2.Lerp(startSize, targetSize, t);
        }
    }

    // Закрыть окно
    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    // Развернуть на весь экран или вернуть обратно
    public void OnMaximize()
    {
        // Calls made during a transition are ignored, so the saved layout can't be overwritten
        // with an in-between state.
        if (animating) return;

        if (!maximized)
        {
            // Запоминаем обычное положение
            savedAnchorMin = window.anchorMin;
            savedAnchorMax = window.anchorMax;
            savedPos = window.anchoredPosition;
            savedSize = window.sizeDelta;

            // Высота заголовка над окном
            Vector3[] corners = new Vector3[4];
            titleBar.GetWorldCorners(corners);
            // corners[1] is the bar's top-left corner. Its height above the window rect's top, in
            // window space, is the strip the maximized window leaves free for the bar.
            float barHeight = window.InverseTransformPoint(corners[1]).y - window.rect.yMax;
            if (barHeight < 0) barHeight = 0;

            targetAnchorMin = Vector2.zero;
            targetAnchorMax = Vector2.one;
            // The window stretches over the area but is barHeight shorter, with its pivot shifted
            // so its bottom meets the area's bottom. An area 1080 tall with a 40 bar gives a
            // window 1040 tall whose top sits 40 below the area's top.
            targetSize = new Vector2(0, -barHeight);
            targetPos = new Vector2(0, -barHeight * window.pivot.y);
            maximized = true;
            dragging = false;
        }
        else
        {
            targetAnchorMin = savedAnchorMin;
            targetAnchorMax = savedAnchorMax;
            targetPos = savedPos;
            targetSize = savedSize;
            // The flag flips now rather than when the transition ends.
            maximized = false;
        }

        if (smooth)
        {
            startAnchorMin = window.anchorMin;
            startAnchorMax = window.anchorMax;
            startPos = window.anchoredPosition;
            startSize = window.sizeDelta;
            progress = 0;
            animating = true;
        }
        else
        {
            window.anchorMin = targetAnchorMin;
            window.anchorMax = targetAnchorMax;
            window.anchoredPosition = targetPos;
            window.sizeDelta = targetSize;
        }
    }
}
