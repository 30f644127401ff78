/*
 * Pans an orthographic camera by mouse drag and zooms it by two-finger pinch, keeping the view
 * inside a bounding collider handed in through setBounds. Each Update recomputes the half extents
 * from the current size before clamping, so zoom changes tighten or loosen the clamp on the next
 * frame. When the camera centre crosses y = -(2 * fc.H), a panel group slides out or back through
 * showUp and showDown, and the shared isDown flag lets a newer slide cancel an older one. Nothing
 * moves until boundBox is set or while EndGame.IsMenu is true.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CamController : MonoBehaviour
{
    private Transform t;
    public BoxCollider2D boundBox;
    private Vector3 minBounds;
    private Vector3 maxBounds;
    private Camera theCamera;
    public float halfHeight;
    public float halfWidth;
    /// <summary>
    /// World units of orthographic size per pixel of change in finger spacing.
    /// </summary>
    private float orthoZoomSpeed = 0.05f;
    public float maxSize, minSize;
    private int screenW, screenH;
    private Vector3 Origin, Diference;
    private FieldCreator fc;
    public GameObject movePanels;
    private bool isDown;
    public bool canMoveCam;//если клацнул в интерфейс, запрещаем двигать камеру
    public GameObject quit;
    void Start()
    {
        t = transform;
        theCamera = GetComponent<Camera>();
        canMoveCam = true;
        screenH = Screen.height;
        screenW = Screen.width;
        fc = FindObjectOfType<FieldCreator>();
        // Starts true so the first crossing below the threshold triggers showUp.
        isDown = true;
    }
    public void updateWH()//обновляем размер камеры если он изменился
    {
        halfHeight = theCamera.orthographicSize;
        // Screen aspect: size 5 on 1920x1080 gives halfWidth 5 * 1920 / 1080 ≈ 8.89.
        halfWidth = halfHeight * screenW / screenH;
    }
    public void showMenu()//пауза
    {
        quit.transform.GetChild(0).gameObject.SetActive(true);
    }
    public void loadMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    void Update()
    {
        //если есть коллайдер границ и нет меню
        if (boundBox != null && !EndGame.IsMenu)
        {
            updateWH();

            if (canMoveCam)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // World point under the cursor at the moment of the press.
                    Origin = MousePos();
                }
                if (Input.GetMouseButton(0))
                {
                    // Shifting by Origin minus the cursor offset keeps the grabbed world point
                    // under the cursor while dragging.
                    Diference = MousePos() - t.position;
                    t.position = Origin - Diference;
                }
                //ограничиваем перемещение камеры разрешенными рамками
                float clampedX = Mathf.Clamp(t.position.x, minBounds.x + halfWidth, maxBounds.x - halfWidth);
                float clampedY = Mathf.Clamp(t.position.y, minBounds.y + halfHeight, maxBounds.y - halfHeight);

                t.position = new Vector3(clampedX, clampedY, t.position.z);
                //скрытие интерфейска
                if (t.position.y < -(fc.H * 2) && isDown)
                {
                    // isDown flips before the coroutine starts, so each crossing triggers one
                    // slide; with fc.H 10 the threshold is y = -20.
                    isDown = false;
                    StartCoroutine(showUp());
                }
                //вернуть интерфейс
                if (t.position.y > -(fc.H * 2) && !isDown)
                {
                    isDown = true;
                    StartCoroutine(showDown());
                }
                //если двумя пальцами касаемся экрана
                if (Input.touchCount == 2)
                {
                    Touch finger1 = Input.GetTouch(0);
                    Touch finger2 = Input.GetTouch(1);
                    Vector2 finger1prevCoord = finger1.position - finger1.deltaPosition;
                    Vector2 finger2prevCoord = finger2.position - finger2.deltaPosition;

                    float prevMagnitude = (finger1prevCoord - finger2prevCoord).magnitude;
                    float currentMagnitude = (finger1.position - finger2.position).magnitude;
                    // Fingers moving together make diff positive and grow the size, zooming out:
                    // spacing dropping from 300 to 280 pixels adds 20 * 0.05 = 1.
                    float diff = prevMagnitude - currentMagnitude;
                    //зум
                    theCamera.orthographicSize += diff * orthoZoomSpeed;
                    // Floor of 0.1 before the minSize and maxSize clamps.
                    theCamera.orthographicSize = Mathf.Max(theCamera.orthographicSize, 0.1f);
                    if (theCamera.orthographicSize > maxSize)
                    {
                        theCamera.orthographicSize = maxSize;
                    }
                    if (theCamera.orthographicSize < minSize)
                    {
                        theCamera.orthographicSize = minSize;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Moves the panels down at 1000 units per unscaled second until below -150, jumps them to 520
    /// and moves down again to rest at 348, so they leave through the bottom and come back from the
    /// top; unscaled time keeps this working when time scale is 0.
    /// </summary>
    IEnumerator showUp()//показать панели
    {
        Transform t = movePanels.transform;
        while (t.localPosition.y >= -150)
        {
            // A camera move back above the threshold sets isDown and aborts this slide, snapping
            // the panels to 0.
            if (isDown)
            {
                t.localPosition = new Vector3(0, 0, 0);
                yield break;
            }
            t.localPosition = t.localPosition - new Vector3(0, Time.unscaledDeltaTime * 1000, 0);
            yield return new WaitForEndOfFrame();
        }
        t.localPosition = new Vector3(0, 520, 0);
        while (t.localPosition.y >= 348)
        {
            if (isDown)
            {
                t.localPosition = new Vector3(0, 0, 0);
                yield break;
            }
            t.localPosition = t.localPosition - new Vector3(0, Time.unscaledDeltaTime * 1000, 0);
            yield return new WaitForEndOfFrame();
        }
        t.localPosition = new Vector3(0, 348, 0);
    }
    /// <summary>
    /// Mirror of showUp: moves up past 520, wraps to -150 and rises to rest at 0, snapping to 348
    /// if isDown turns false mid-slide.
    /// </summary>
    IEnumerator showDown()//спрятать панели
    {
        Transform t = movePanels.transform;
        while (t.localPosition.y <= 520)
        {
            if (!isDown)
            {
                t.localPosition = new Vector3(0, 348, 0);
                yield break;
            }
            t.localPosition = t.localPosition + new Vector3(0, Time.unscaledDeltaTime * 1000, 0);
            yield return new WaitForEndOfFrame();
        }
        t.localPosition = new Vector3(0, -150, 0);
        while (t.localPosition.y <= 0)
        {
            if (!isDown)
            {
                t.localPosition = new Vector3(0, 348, 0);
                yield break;
            }
            t.localPosition = t.localPosition + new Vector3(0, Time.unscaledDeltaTime * 1000, 0);
            yield return new WaitForEndOfFrame();
        }
        t.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Caches the collider's world-space corners; Update clamps against these, not against later
    /// collider changes.
    /// </summary>
    public void setBounds(BoxCollider2D newBounds)//ставим границы
    {
        boundBox = newBounds;
        minBounds = boundBox.bounds.min;
        maxBounds = boundBox.bounds.max;
    }

    Vector3 MousePos()//гетает позицию
    {
        // Uses Camera.main rather than theCamera, so the drag math assumes this camera is the main
        // one.
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
}
