/*
 * Tests the editor mode, which is started by passing true to Start with a scratch copy of the data
 * folder. Each test edits levels, solutions or colours through the editor's buttons and then reads
 * the written resource files back. Dispose removes the scratch folder before the base class checks
 * for engine errors.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test writes into its own copy.
    /// </summary>
    private readonly string data = ScratchData();

    private string ReadResource(string name)
    {
        return File.ReadAllText(Path.Combine(data, "Resources", name));
    }

    [Fact]
    public void TwoLevelsAreSwappedInTheListAndThePackFile()
    {
        string lastPack = Path.Combine(data, "Resources", "level_packs_9.json");
        // Drops level96 to level100 from the last pack, so pack 10 lists only level91 to level95,
        // as the later assertion on that file expects.
        File.WriteAllText(lastPack, ReadResource("level_packs_9.json").Replace(",\"level96\",\"level97\",\"level98\",\"level99\",\"level100\"", ""));
        Start(data, true);
        Player.UnlockedLevel = 94;
        // SWAP 1 marks level1, > moves on to level2, and SWAP 2 exchanges the two, both in the
        // loaded list and in pack 0's file.
        Run("press LEVELS", "press PACK 1", "press 1", "press SWAP 1", "press >", "press SWAP 2");

        Assert.Equal(new[] { "level2", "level1", "level3" }, gm.levelPackLoader.levelNames.GetRange(0, 3));
        Assert.Contains("\"levels\":[\"level2\",\"level1\",\"level3\"", ReadResource("level_packs_0.json"));
        // The board on show is level2's, since the level in play now sits in first place.
        Assert.Contains(".....\n..1G.\n.....\n", Run("show"));

        // Pack 10 and label 94 play level94; < steps back to level93, so these two trade places.
        Run("press HOME", "press LEVELS", "press PACK 10", "press 94", "press SWAP 1", "press <", "press SWAP 2");
        Assert.Contains("\"levels\":[\"level91\",\"level92\",\"level94\",\"level93\",\"level95\"]", ReadResource("level_packs_9.json"));
    }

    [Fact]
    public void ALevelIsMovedToAnotherPosition()
    {
        Start(data, true);
        Player.UnlockedLevel = 5;
        // MOVE picks up level1, the two > presses carry it to third place, and the second MOVE
        // drops it there, shifting level2 and level3 forward.
        Run("press LEVELS", "press PACK 1", "press 1", "press MOVE", "press >", "press >", "press MOVE");

        Assert.Equal(new[] { "level2", "level3", "level1", "level4" }, gm.levelPackLoader.levelNames.GetRange(0, 4));
        Assert.Contains("\"levels\":[\"level2\",\"level3\",\"level1\",\"level4\"", ReadResource("level_packs_0.json"));
    }

    [Fact]
    public void ARecordedSolutionIsWrittenAndThenReplayedByAHint()
    {
        // With the shipped solution deleted, the file checked below can only have come from this
        // recording.
        File.Delete(Path.Combine(data, "Resources", "level1Solution.json"));
        Start(data, true);
        // Tapping 2 2 and then 3 2 extends the piece one cell to the right, so the recorded step
        // has direction x=1, y=0.
        Run("press Play_btn", "press RECORD", "tap 2 2", "tap 3 2", "press WRITE SOLUTION", "press RECORD");
        Assert.Contains("\"direction\":{\"x\":1.0,\"y\":0.0}", ReadResource("level1Solution.json"));

        // The hint on level 1 replays the solution just written and solves the level.
        Run("tap 0 0", "press HOME", "press LEVELS", "press PACK 1", "press 1", "press Hint_btn");

        Assert.True(gm.finishLevel);
    }

    [Fact]
    public void ASavedLevelLoadsBackToTheSameBoard()
    {
        Start(data, true);
        string level = ReadResource("level3.txt");
        Play(2);
        string board = Run("show");
        // Deleting the file before SAVE LEVEL shows that the save writes it again with the same
        // text, and RESTART then rebuilds the same board from it.
        File.Delete(Path.Combine(data, "Resources", "level3.txt"));

        Run("press SAVE LEVEL", "press RESTART");

        Assert.Equal(level, ReadResource("level3.txt"));
        Assert.Equal(board, Run("show"));
    }

    [Fact]
    public void TheColourToolsWriteTheirColoursAndRepaint()
    {
        Start(data, true);
        Assert.True(File.Exists(Path.Combine(data, "Resources", "colors.json")));

        // Sets the first primary colour directly on the picker, and after a 1.5 wait expects it
        // both in pack 0's file and on the PLAY button.
        Object.FindObjectsOfType<ColorPicker>()[0].primaryColor[0] = Color.red;
        Run("wait 1.5");

        Assert.Contains("\"colorPrimaryPack\":{\"r\":255,\"g\":0,\"b\":0,\"a\":255}", ReadResource("level_packs_0.json"));
        Assert.Equal(Color.red, Program.FindButton("PLAY").GetComponent<UnityEngine.UI.Image>().color);
    }

    public override void Dispose()
    {
        // The folder is deleted before the base Dispose asserts on errors, so it is removed even
        // if that assertion fails.
        Directory.Delete(data, true);
        base.Dispose();
    }
}
