using System;
using UnityEngine;

// A count of a tool, bombs or swaps, kept in PlayerPrefs under its own key across levels and
// starts.
[Serializable]
public class Bomb : MonoBehaviour
{
	public string key = "bombs";
	public TextMesh text;
	
	private int count;
	private bool active;
	
	public virtual void  Init()
	{
		count = PlayerPrefs.GetInt(key);
		active = false;
		Print();
	}
	
	public virtual void  Add( int n)
	{
		Set(count + n);
	}
	
	public virtual void  Set( int n)
	{
		count = n;
		PlayerPrefs.SetInt(key, count);
		Print();
	}
	
	public virtual int  Get()
	{
		return count;
	}
	
	public virtual bool  Exist()
	{
		return count > 0;
	}
	
	public virtual void  On()
	{
		active = true;
		Print();
	}
	
	public virtual void  Off()
	{
		active = false;
		Print();
	}
	
	public virtual bool  IsActive()
	{
		return active;
	}
	
	public virtual void  Use()
	{
		Set(count - 1);
		Off();
	}
	
	public virtual void  Print()
	{
		text.text = string.Empty + count + (active ? " " + Trl.Get("tArmed") : string.Empty);
	}
}
