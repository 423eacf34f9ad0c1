/*
 * Holds four public fields, extend, cor, pos and tag, with no behavior.
 */
using UnityEngine;

public class BlockInfo{

	public int extend;
	public Color32 cor;
	public Vector3 pos;
	public string tag;

}
