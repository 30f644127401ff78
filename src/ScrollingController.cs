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
        // Keeps the scrolled content between its start, -201, and 1753; going past either bound
        // snaps it back.
        if (transform.localPosition.y < -201) transform.localPosition = new Vector2(146, -201);
        if (transform.localPosition.y > 1753) transform.localPosition = new Vector2(146, 1651);
    }
}
