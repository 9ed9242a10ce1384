/*
 * Shrinks this object uniformly so its rendered bounds fit a W by H area, scaled by the product of
 * its parents' local scales. Calculate runs on the third Update after Start or after TextChanged.
 * It always starts again from the scale read in Awake, so the object is never enlarged beyond it.
 */
using UnityEngine;

public class MUI_setup_TextArea : MonoBehaviour {

	public float W = 0.9f;
	public float H = 1f;
	
	private Vector3 scaleOrg;
	
	private int delay = 2;
	
	void Awake () {
		
		scaleOrg = transform.localScale;
	}
	
	void Start () {
		delay = 2;
	}
	
	void Update () {
		if(delay<0)
			return;
		if(delay==0){
			Calculate();
			delay--;
		}else{
			delay--;
			
		}
		
	}
	
	public void TextChanged(){
		delay = 2;
	}
	
	Vector2 Scale(){
		
		Vector2 scale = new Vector2(1,1);
		Transform t = transform.parent;
		while( t ){
			scale.x *= t.localScale.x;
			scale.y *= t.localScale.y;
			t = t.parent;
		}
		
		return scale;
	}
	
	public void Calculate(){
		
		transform.localScale = scaleOrg;

		Vector2 scale = Scale();

		float w = W * scale.x;
		float h = H * scale.y;
		
		Vector3 v = renderer.bounds.size;

        float sc = 1;
		
		if( v.x > w  ){
			// Takes the smaller of the two ratios: with w 0.9 and a width of 1.8 the factor is
			// 0.5, and the height can only lower it further.
			sc = w / v.x;
		}
		
		if( v.y > h  )
        if( h / v.y < sc )
        {
			sc = h / v.y;
		}

        transform.localScale = scaleOrg * sc;

	}

	
	void OnDrawGizmosSelected(){
		
		Vector2 scale = Scale();
		
		
		Vector3 anc = new Vector3(0,0,0);
		TextMesh tm = GetComponent<TextMesh>();
		
		float w = W * scale.x;
		float h = H * scale.y;
		
		Gizmos.color = new Color (1,1,0, 1);

		// Shifts the box away from the text anchor so the drawn area lies on the side the text
		// extends to.
		if (tm.anchor == TextAnchor.UpperLeft || tm.anchor == TextAnchor.MiddleLeft || tm.anchor == TextAnchor.LowerLeft)
			anc.x = w / 2;
		else if (tm.anchor == TextAnchor.UpperRight || tm.anchor == TextAnchor.MiddleRight || tm.anchor == TextAnchor.LowerRight)
			anc.x = -w / 2;

		if (tm.anchor == TextAnchor.UpperLeft || tm.anchor == TextAnchor.UpperCenter || tm.anchor == TextAnchor.UpperRight)
			anc.y = -h / 2;
		if (tm.anchor == TextAnchor.LowerLeft || tm.anchor == TextAnchor.LowerCenter || tm.anchor == TextAnchor.LowerRight)
			anc.y = h / 2;

		Gizmos.DrawWireCube (transform.position + anc, new Vector3 (w, h, 0.1f));
	}
}
