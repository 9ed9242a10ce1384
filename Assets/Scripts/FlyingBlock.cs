using System;
using UnityEngine;

[Serializable]
public class FlyingBlock : MonoBehaviour
{
	public int id;
	
	// Shows the group's size, or S on a swap target and B on the block the bomb will remove.
	public TextMesh label;
	public TextMesh starMark;
	
	private bool flying;
	private bool flyingAway;
	private float flyTime;
	private Vector3 target;
	
	public virtual void  Init( int i,  int color,  bool isStarColour)
	{
		id = i;
		// The texture holds eight colours side by side, as on the bonus colour button.
		Vector2 offset = renderer.material.mainTextureOffset;
		offset.x = 0.125f * (color - 1);
		renderer.material.mainTextureOffset = offset;
		starMark.text = isStarColour ? "*" : string.Empty;
		Deselect();
	}
	
	public virtual void  ChangeID( int i)
	{
		id = i;
	}
	
	public virtual void  Select()
	{
		renderer.material.color = Color.yellow;
	}
	
	public virtual void  SetScore( string s)
	{
		label.text = s;
	}
	
	public virtual void  SelectSwap( int color)
	{
		label.text = "S";
	}
	
	public virtual void  SelectBomb()
	{
		renderer.material.color = Color.yellow;
		label.text = "B";
	}
	
	public virtual void  Deselect()
	{
		renderer.material.color = Color.white;
		label.text = string.Empty;
	}
	
	// A removed block names no cell any more, so a tap on it while it flies does nothing.
	public virtual void  FlyAway()
	{
		id = -1;
		flying = false;
		flyingAway = true;
		flyTime = 0;
	}
	
	public virtual void  FlyTo( Vector3 position)
	{
		target = position;
		flying = true;
	}
	
	public virtual void  StopFly()
	{
		flying = false;
	}
	
	public virtual void  Update()
	{
		if (flyingAway)
		{
			transform.position += new Vector3(0, 20 * Time.deltaTime, 0);
			flyTime += Time.deltaTime;
			if (flyTime > 0.5f) Destroy(gameObject);
		}
		else if (flying)
		{
			transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * 10);
			if ((transform.position - target).sqrMagnitude < 0.01f)
			{
				transform.position = target;
				flying = false;
			}
		}
	}
}
