/*
 * Moves this object in its local space by the shared drag from MUI_Input, clamped to a box. After
 * a drag ends it can snap x to a grid of stepX measured from the start position. Snapping eases
 * toward newPos each frame and takes priority over dragging. The static enable flag turns drag
 * scrolling off for every instance.
 */
using UnityEngine;

public class MUI_Scroll : MonoBehaviour
{

    public static bool enable = true;

    public Vector2 size = new Vector2(5, 5);
    public Vector2 startOffset = new Vector2(5, 5);
    public float speed = 5;

    public Vector3 newPos = Vector3.zero;
    public float stepX;

    private Vector3 orgPos;
    private Vector3 center;
    private bool scroll = false;
    private bool scrollToNewPos = false;

    void Start()
    {
        // size is set as the full box; halving it gives the reach on each side of center, which is
        // the start position plus startOffset.
        size /= 2;
        orgPos = transform.localPosition;
        center = orgPos;
        center.x += startOffset.x;
        center.y += startOffset.y;
    }

    public void ResetScroll()
    {
        transform.localPosition = orgPos;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.position + new Vector3(startOffset.x, startOffset.y, 0), new Vector3(size.x, size.y, 0.1f));
    }


    void Update()
    {


        if (scrollToNewPos)
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, newPos, Time.deltaTime * 6);
            // Within 0.1 units the position is set exactly and snapping stops.
            if ((transform.localPosition - newPos).sqrMagnitude < 0.01f)
            {
                transform.localPosition = newPos;
                scrollToNewPos = false;
            }
        }
        else if (MUI_Input.drag && enable)
        {
            Vector3 pos = transform.localPosition;

            Vector3 d = MUI_Input.vDrag;

            // vDrag is in pixels: 40 pixels with speed 5 on an 800-pixel screen moves 0.25 units.
            pos += d * speed / Screen.height;

            pos.x = Mathf.Clamp(pos.x, center.x - size.x, center.x + size.x);
            pos.y = Mathf.Clamp(pos.y, center.y - size.y, center.y + size.y);

            transform.localPosition = pos;
            scroll = true;
        }
        else if ( scroll && stepX>0 )
        {
            newPos = transform.localPosition;
            // Rounds the offset from the start to the nearest step: with stepX 1, an offset of 2.7
            // becomes 3. y is kept as is.
            newPos.x = orgPos.x + Mathf.RoundToInt((newPos.x - orgPos.x) / stepX) * stepX;
            scrollToNewPos = true;

        }

    }

}
