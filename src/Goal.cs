/*
 * Holds a goal cell position and tests whether a range element sits on the goal itself or shares
 * its row or column.
 */
using System;
using UnityEngine;

[Serializable]
public class Goal
{
    public Vector2 position;

    public Goal(Vector2 position)
    {
        this.position = position;
    }

    /// <summary>
    /// A null element gives false here and also in IsNotInline. Example: goal (2, 5) and element
    /// (2, 1) share x, and 5 &gt; 1, so IsInlineAbove is true.
    /// </summary>
    public bool IsInline(RangeElement rangeElement)
    {
        return rangeElement != null
               && (rangeElement.position.Equals(position)
                   || IsInlineAbove(rangeElement) || IsInlineBelow(rangeElement)
                   || IsInlineToLeftOf(rangeElement) || IsInlineToRightOf(rangeElement));
    }

    public bool IsNotInline(RangeElement rangeElement)
    {
        return rangeElement != null && !IsInline(rangeElement);
    }

    /// <summary>
    /// Coordinates are compared with exact float equality, so x values of 2 and 2.0001 are not in
    /// line.
    /// </summary>
    public bool IsInlineToRightOf(RangeElement rangeElement)
    {
        return (position.y == rangeElement.position.y) && (position.x > rangeElement.position.x);
    }

    public bool IsInlineToLeftOf(RangeElement rangeElement)
    {
        return (position.y == rangeElement.position.y) && (position.x < rangeElement.position.x);
    }

    public bool IsInlineAbove(RangeElement rangeElement)
    {
        return (position.x == rangeElement.position.x) && (position.y > rangeElement.position.y);  
    }

    public bool IsInlineBelow(RangeElement rangeElement)
    {
        return (position.x == rangeElement.position.x) && (position.y < rangeElement.position.y);  
    }
}
