using System.Collections.Generic;

/// <summary>
/// A level as stored in its text asset: the board size, the numbered pieces and the goals.
/// </summary>
[System.Serializable]
public class Puzzle
{
    public int width;
    public int height;
    public List<RangeElement> rangeElements = new List<RangeElement>();
    public List<Goal> goals = new List<Goal>();
}
