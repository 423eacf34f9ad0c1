/*
 * Wraps the step list in a class so JsonUtility can serialise it as one object.
 */
using System.Collections.Generic;

public class Solution
{
    public List<SolutionStep> solution = new List<SolutionStep>();
}
