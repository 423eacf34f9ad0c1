/*
 * Stores a 2D grid position with a range, and answers straight-line questions about other
 * positions. GetAllElementsInBetween steps one unit at a time along the shared row or column
 * toward a target and lists each visited cell. The IsInline methods compare row or column equality
 * and order. Overloads that take a RangeElement or a Vector3 reduce to the Vector2 versions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RangeElement
{
    public Vector2 position;

    public int range;

    public RangeElement(Vector2 position, int range)
    {
        this.position = position;
        this.range = range;
    }

    public List<Vector2> GetAllElementsInBetween(Vector3 elementPosition)
    {
        // The z component is dropped, so only x and y take part in the walk.
        var elementPosition2d = new Vector2(elementPosition.x, elementPosition.y);

        return GetAllElementsInBetween(elementPosition2d);
    }

    public List<Vector2> GetAllElementsInBetween(Vector2 elementPosition)
    {
        // A zero-length walk has no direction, so equal positions are rejected before a direction
        // is chosen.
        if (elementPosition.Equals(this.position))
        {
            throw new UnityException("Be rigorous, get it right.");
        }

        Vector2 dir;

        // Exact float equality picks the axis: the same x gives a vertical walk and the same y a
        // horizontal one. Anything else is diagonal and is rejected.
        if (elementPosition.x == this.position.x)
        {
            if (elementPosition.y > this.position.y)
            {
                dir = new Vector2(0, 1);
            }
            else
            {
                dir = new Vector2(0, -1);
            }
        }
        else if (elementPosition.y == this.position.y)
        {
            if (elementPosition.x > this.position.x)
            {
                dir = new Vector2(1, 0);
            }
            else
            {
                dir = new Vector2(-1, 0);
            }
        }
        else
        {
            throw new UnityException("Goal is not inline with the Element");
        }

        List<Vector2> allElements = new List<Vector2>();

        var currentPosition = this.position;

        // The start cell is excluded and the target is included: from (2,3) toward (2,6) the list
        // is (2,4), (2,5), (2,6). The loop ends only on exact equality, so the target must be a
        // whole number of units away.
        do
        {
            currentPosition += dir;
            allElements.Add(currentPosition);
        }
        while (currentPosition.x != elementPosition.x || currentPosition.y != elementPosition.y);

        return allElements;
    }

    public bool IsInline(RangeElement rangeElement)
    {
        return IsInline(rangeElement.position);
    }

    public bool IsInline(Vector2 pos)
    {
        // True for the same position or for any position in this element's row or column.
        return position.Equals(pos) || IsInlineAbove(pos) || IsInlineBelow(pos) || IsInlineToLeftOf(pos) || IsInlineToRightOf(pos);
    }

    public bool IsNotInline(RangeElement rangeElement)
    {
        // A null argument gives false instead of throwing, as it does in the directional
        // RangeElement overloads.
        return rangeElement != null && !IsInline(rangeElement);
    }

    public bool IsInlineToRightOf(RangeElement rangeElement)
    {
        return rangeElement != null && IsInlineToRightOf(rangeElement.position);
    }

    public bool IsInlineToRightOf(Vector2 pos)
    {
        // True when this element is to the right of pos: same row, larger x.
        return position.y == pos.y && position.x > pos.x;
    }

    public bool IsInlineToLeftOf(RangeElement rangeElement)
    {
        return rangeElement != null && IsInlineToLeftOf(rangeElement.position);
    }

    public bool IsInlineToLeftOf(Vector2 pos)
    {
        return position.y == pos.y && position.x < pos.x;
    }

    public bool IsInlineAbove(RangeElement rangeElement)
    {
        return rangeElement != null && IsInlineAbove(rangeElement.position);
    }

    public bool IsInlineAbove(Vector2 pos)
    {
        return position.x == pos.x && position.y > pos.y;
    }

    public bool IsInlineBelow(RangeElement rangeElement)
    {
        return rangeElement != null && IsInlineBelow(rangeElement.position);
    }

    public bool IsInlineBelow(Vector2 pos)
    {
        return position.x == pos.x && position.y < pos.y;
    }
}
