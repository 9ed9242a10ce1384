/*
 * Keeps a marker square in step with the MUI_data float slot chosen by val. Down, Click and
 * MoveSlider messages from MUI_Input move the square to the pointer hit and store the new value.
 */
using UnityEngine;

public class MUI_Slider : MonoBehaviour {

    public Transform square;

    public float margin = 0.2f;
	public int val = 0;

	void Start () {

        square.parent = transform;

        UpdateSquarePos();
		
	}
	
	void UpdateSquarePos(){
        Vector3 v = square.localPosition;
        // With margin 0.2, values 0 to 1 map to local x from -0.4 to 0.4.
        v.x = -0.5f + margin/2 + MUI_data.GetFloat(val) * (1 - margin);
		v.y = 0;
		v.z = -0.01f;
		square.localPosition = v;
	}

    void Down()
    {
        Process();
    }

    void Click()
    {
        Process();
    }

    void MoveSlider()
    {
        Process();
    }

    void Process()
    {

        square.position = MUI_Input.hitPointMUI;
        Vector3 v = square.localPosition;
        v.x = Mathf.Clamp(v.x, -0.5f + margin / 2, 0.5f - margin / 2);

		// Inverse of UpdateSquarePos: a local x of 0.2 with margin 0.2 gives (0.2 + 0.5 - 0.1) /
		// 0.8 = 0.75.
		MUI_data.SetFloat(val, (v.x + 0.5f - margin/2) / 					(1-margin) );
        UpdateSquarePos();
    }
}
