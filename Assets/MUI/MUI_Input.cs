/*
 * Turns touch and mouse input into shared static state and into messages for objects on the MUI
 * layer. Each Update first handles zoom from the scroll wheel or a two-finger pinch, which skips
 * all further checks. Otherwise Drag decides whether the pointer is dragging, and only when it is
 * not are presses and releases turned into raycasts. A press on a MUI collider makes it MUIObject
 * and sends it Down; a release sends Up, and Click too if the ray still hits the same object.
 */
using UnityEngine;

public class MUI_Input : MonoBehaviour {

    public static bool drag = false;
	public static bool zoom = false;
	public static float zoomVal = 0;

	public static Vector2 vDrag;

	private bool moveSlider = false;

	public static Vector3 hitPointMUI;
    public static Vector3 hitPoint;
    public static GameObject hitObject;
    public static LayerMask layerMask = 0;

    private LayerMask MUIlayerMask = 0;
    private Vector2 tapPos;
    private bool tap;
    private Vector2 dragStart;
    private int dragThreshold = 4;

    private bool fDown = false;

    private static Camera pCamera = null;
    private static Camera pCamera2 = null;
	
	
	void Awake(){
		MUIlayerMask = LayerMask.GetMask("MUI");

        pCamera = GetComponent<Camera>();
        pCamera2 = pCamera;

        // The threshold is a squared pixel distance: a screen height of 800 gives 10, squared to
        // 100, so the pointer must move 10 pixels; the floor of 4 means at least 2 pixels.
        dragThreshold = Screen.height / 80;
        dragThreshold = Mathf.Max(dragThreshold * dragThreshold, 4);
    }

    /// <summary>
    /// Sets the camera used for non-MUI raycasts; null restores the camera on this GameObject.
    /// </summary>
    public static void SetCamera(Camera c)
    {
        if(!c)
        {
            pCamera2 = pCamera; 
        }
        else
        {
            pCamera2 = c;
        }
    }

    public static void ClearLayerMask()
    {
        layerMask = 0;
    }

    public static void AddLayer(string layer)
    {
        layerMask = layerMask | LayerMask.GetMask(layer);
    }

    public static void RemoveLayer(string layer)
    {
        LayerMask m = LayerMask.GetMask(layer);
        // For a single layer this clears its bit, and does nothing when that layer was not added.
        if ((layerMask & m) > 0)
        {
            layerMask -= m;
        }
    }


	void Zoom(){

		zoomVal = Input.GetAxis("Mouse ScrollWheel") * 5;

		// Zoom stays on from the frame a second touch appears until fewer than two touches remain
		// and the wheel is idle. The pinch amount is computed only on later frames where both
		// touches moved.
		if (Mathf.Abs(zoomVal) > .1)
		{
			zoom = true;
		}
		else if (!zoom && Input.touchCount == 2)
		{
			zoom = true;
		}
		else if (zoom && Input.touchCount < 2 && Mathf.Abs(zoomVal) <= .1)
		{
			zoom = false;
			if (Input.touchCount == 1)
			{   // restart drag check
				dragStart = Input.GetTouch(0).position;
			}
		}
		else if (zoom && Input.touchCount == 2 &&
			Input.GetTouch(0).phase == TouchPhase.Moved &&
			Input.GetTouch(1).phase == TouchPhase.Moved)
		{
			float curDistance = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
			float prevDistance = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition
					- (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition)).magnitude;

			// Change in finger distance scaled to screen height: spreading by 16 pixels on an
			// 800-pixel screen gives 16 × 50 / 800 = 1.
			float delta = (curDistance - prevDistance) * 50;
			delta /= Screen.height;	
			zoomVal = delta;
		}
	}

	void Drag(){

		if( Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began )
		{
			dragStart = Input.GetTouch(0).position; // restart drag check
		}
		else if( Input.GetMouseButtonDown(0) )
		{
			dragStart = Input.mousePosition;
		}
		else if( Input.touchCount == 1 )
		{
			if( Input.GetTouch(0).phase == TouchPhase.Moved )
			{
				// drag check
				vDrag = Input.GetTouch(0).position - dragStart;
				// Past the threshold, the pressed MUI object is released without a click, and from
				// then on vDrag holds the movement since the last moved frame, because dragStart
				// is reset.
				if (!drag && vDrag.sqrMagnitude >= dragThreshold) // start drag check
				{
					drag = true;
					vDrag = Vector2.zero;

					// Test UP
					UpButton();

				}

				if (drag)
				{
					dragStart = Input.GetTouch(0).position; // restart drag check
				}
			}
			else if( Input.GetTouch(0).phase == TouchPhase.Stationary )
			{
				vDrag = Vector2.zero;
				if (drag)
				{
					dragStart = Input.GetTouch(0).position; // restart drag check
				}
			}
		}
		else if( Input.GetMouseButton(0) )
		{
			vDrag = (Vector2)Input.mousePosition - dragStart;
			if (!drag && vDrag.sqrMagnitude > dragThreshold)
            {
                drag = true;
                vDrag = Vector2.zero;

                // Test UP
                UpButton();

			}

			if (drag)
			{
				dragStart = Input.mousePosition; // restart drag check
			}
		}
		else
		{
			if (drag)
				drag = false;
		}
	}

    /// <summary>
    /// fDown remembers a touch press so that FingerUp reports the release on the frame when no
    /// touches remain.
    /// </summary>
    bool FingerDown()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                fDown = true;
                return true;
            }
        }
        if (Input.GetMouseButtonDown(0))
        {
            return true;
        }
        return false;
    }

    bool FingerUp()
    {
        if (Input.touchCount == 0 && fDown)
        {
            fDown = false;
            return true;
        }
        if (Input.GetMouseButtonUp(0))
        {
            return true;
        }
        return false;
    }

    void UpButton()
    {
        if (MUIObject)
        {
            MUIObject.SendMessage("Up", SendMessageOptions.DontRequireReceiver);
            MUIObject = null;
        }
    }

    void Update()
    {

        // Cleared every frame, so hitObject is non-null only on the frame of a press that hit a
        // non-MUI layer.
        hitObject = null;

		if (Input.touchCount > 1 && MUIObject) // turn off up if 2 fingers
		{
			UpButton();
		}

		Zoom ();

		if (zoom)
			return; // return to not check drag

		Drag ();

		if (moveSlider && drag) // important that this is after Drag
		{
			// While a pressed slider is dragged, each frame raycasts the pointer and sends
			// MoveSlider to whatever MUI collider it hits.
			tapPos = Input.mousePosition;
			CastRay (false, false, true);
		}

		if (drag)
			return; // return to not to be miss with button click

        if ( FingerDown() )
        {
            tapPos = Input.mousePosition;
			CastRay (true, false, false);
		}
		else if ( FingerUp() )
		{
			moveSlider = false;
			tapPos = Input.mousePosition;
			CastRay (false, true, false);
		}

	}

    public static GameObject MUIObject = null;

    void CastRay(bool down, bool up, bool move)
    {
        // Up goes to the pressed object before the raycast, whether or not the release lands on
        // it.
        if (up && MUIObject)
        {
            MUIObject.SendMessage("Up", SendMessageOptions.DontRequireReceiver);
        }

        Ray ray = pCamera.ScreenPointToRay(tapPos);
		RaycastHit hit;
		
        // Both raycasts reach 100 units; the MUI ray always uses the camera on this GameObject.
        if (Physics.Raycast(ray, out hit, 100, MUIlayerMask))
        {
            if (down)
            {
                if (MUIObject)
                {
                    MUIObject.SendMessage("Up", SendMessageOptions.DontRequireReceiver);
                }
                MUIObject = hit.collider.gameObject;

				// Only a press on an object with MUI_Slider turns on MoveSlider messages while
				// dragging.
				moveSlider = MUIObject.GetComponent<MUI_Slider> () != null;
				hitPointMUI = hit.point;
				MUIObject.SendMessage ("Down", SendMessageOptions.DontRequireReceiver);
            }
			else if (move)
			{
				hitPointMUI = hit.point;

				hit.collider.gameObject.SendMessage("MoveSlider", SendMessageOptions.DontRequireReceiver);
			}
			else if (up && MUIObject == hit.collider.gameObject)
			{
				hitPointMUI = hit.point;
				MUIObject.SendMessage("Click", SendMessageOptions.DontRequireReceiver);
			}
        }
        else // check other layers
        if (down && layerMask > 0)
        {
            if (pCamera != pCamera2)
            {
                ray = pCamera2.ScreenPointToRay(tapPos);
            }

            if (Physics.Raycast(ray, out hit, 100, layerMask))
            {
                hitObject = hit.collider.gameObject;
                hitPoint = hit.point;
            }

        }

        // The pressed object is forgotten after every release, even one that missed it.
        if (up && MUIObject)
        {
            MUIObject = null;
        }
    }
}
