// Stand-in for NGUI's UIScrollView: a scrolled area. Scrolling moves its transform; ResetPosition
// puts it back where it was set up (the start of its content).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    private Vector3 startPosition;
    private bool started;

    private void Awake()
    {
        startPosition = transform.localPosition;
        started = true;
    }

    public void ResetPosition()
    {
        if (!started)
        {
            Awake();
        }
        transform.localPosition = startPosition;
    }
}
