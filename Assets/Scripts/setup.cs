/*
 * Exposes four integer layout values as editable fields.
 */
using System;
using UnityEngine;

[Serializable]
public class setup : MonoBehaviour
{
	
	public int fieldTop = 60;
	public int fieldBottom = 720;
	public int menuBottomTextY = 774;
	public int menuTopTextY = 40;
}
