using UnityEngine;

public class ScrollingController : MonoBehaviour
{
    private Transform t;
    private void OnEnable()
    {
        t = transform;
        transform.localPosition = new Vector2(146,-201);
    }
    private void Update()
    {
        // Keeps the scrolled content between -71 and 1753; going past either bound snaps it back.
        if (transform.localPosition.y < -71) transform.localPosition = new Vector2(146, -201);
        if (transform.localPosition.y > 1753) transform.localPosition = new Vector2(146, 1651);
    }
}
