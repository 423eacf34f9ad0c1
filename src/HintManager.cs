using UnityEngine;
public class HintManager
{
    public int[] hintsPersistance = new int[100];
    
    public int GetHintPersistance(int currentLevel)
    {
        int hintPersistance = hintsPersistance[currentLevel];
        hintPersistance++;
        return hintsPersistance[currentLevel] = hintPersistance;
    }
}
