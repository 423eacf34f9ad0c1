/*
 * Serializable pair of a Vector2 position and an integer range.
 */
using UnityEngine;

[System.Serializable]
public class WarpElement
{

    public Vector2 position;
    public int range;
    
    public WarpElement(Vector2 position, int range)
    {
        this.position = position;
        this.range = range;
    }

}
