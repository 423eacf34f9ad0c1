/*
 * Collects solution steps while a level is being edited and logs them when asked. SaveInJson
 * writes them as JSON to Resources under the numberOfLevel name plus "Solution.json", then resets
 * the editor manager. numberOfLevel must be set before saving, because it names both the file and
 * the log lines.
 */
using System.IO;
using UnityEngine;

public class SolutionRecorder
{
    public Solution solutionRecord = new Solution();
    public string numberOfLevel;

    public SolutionRecorder() { }

    public void AddStep(SolutionStep solutionStep)
    {
        solutionRecord.solution.Add(solutionStep);
    }

    public void CleanSolution()
    {
        if (solutionRecord.solution.Count > 0)
        {
            solutionRecord.solution.Clear();
        }
    }

    public void RemoveLastStep()
    {
        // Removes only the newest step and leaves an empty list unchanged. The remaining steps are
        // logged afterward.
        if (solutionRecord.solution.Count > 0)
        {
            solutionRecord.solution.RemoveAt(solutionRecord.solution.Count - 1);
            ReadList();
        }
    }

    public void ReadList()
    {
        foreach (SolutionStep solStep in solutionRecord.solution)
        {
            Debug.Log(numberOfLevel);
            Debug.Log(solStep.direction);
            Debug.Log(solStep.rangeElements.position);
            Debug.Log(solStep.rangeElements.range);
        }
    }

    public void SaveInJson()
    {
        // The file is overwritten if it exists. Resources.Load ignores the extension, so the
        // loader finds this file by the same name without ".json".
        File.WriteAllText(Application.dataPath + "/Resources/" + numberOfLevel + "Solution.json", JsonUtility.ToJson(solutionRecord));

        LevelEditorManager.GetInstance().ResetValues();
    }
}
