/*
 * Counts hint requests per level index. Each call returns the incremented count.
 */
using UnityEngine;
public class HintManager
{
    public int[] hintsPersistance = new int[100];
    
    public int GetHintPersistance(int currentLevel)
    {
        return ++hintsPersistance[currentLevel];
    }
}
