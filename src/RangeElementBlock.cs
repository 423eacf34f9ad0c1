using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The numbered piece. Extending it walks from its cell and puts an extension block on each empty
/// cell until its number is spent: cells that hold a piece or a block are passed over, and the walk
/// stops at the board's edge. A block landing on a goal solves the level.
/// </summary>
public class RangeElementBlock : Box
{
	private static float BLOCK_APPEAR_TIME_SECS = 0.05f;

	private static Vector3[] DIRECTIONS = { Vector3.up, Vector3.down, Vector3.left, Vector3.right };

	public override void Extend(Vector3 dir)
	{
		StartCoroutine(ExtendBox(dir));
	}

	public override IEnumerator ExtendBox(Vector3 dir)
	{
		gameManager.inputHandler.SetInputEnabled(false);
		gameManager.RemovePreviews();
		gameManager.CancelFinishBlockAnimation();

		bool solved = false;
		foreach (Vector3 cell in GetReachableCells(dir))
		{
			GameObject block = Instantiate(gameManager.extensionBlock_prefab, cell, Quaternion.identity);
			block.transform.parent = gameManager.levelGameObjectsHolder.transform;
			block.GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color;
			gameManager.board[(int)cell.x, (int)cell.y] = block;
			gameManager.undo.blocksTemp.Add(block);
			solved |= GetGoalAt(cell) != null;
			yield return new WaitForSeconds(BLOCK_APPEAR_TIME_SECS);
		}

		ReplaceThisToExtensionBlock(false);
		gameManager.undo.SaveUndo(this);
		if (gameManager.SaveSolutionSteps)
		{
			gameManager.solutionRecorder.AddStep(new SolutionStep(dir, new RangeElement(transform.position, extendBox)));
		}

		if (solved)
		{
			gameManager.FinishLevel();
			yield break;
		}

		if (gameManager.HasNoMorePiecesToPlay())
		{
			gameManager.tutorialManager.onNoMorePiecesToPlayAndUnsolved(gameManager.playerData.CurrentLevel);
		}
		gameManager.UpdateRestartButtonAnimationState();
		gameManager.inputHandler.SetInputEnabled(true);
	}

	/// <summary>
	/// Shows where the piece can reach in each direction; a goal in reach blinks.
	/// </summary>
	public override void Preview()
	{
		foreach (Vector3 dir in DIRECTIONS)
		{
			StartCoroutine(PreviewFunc(dir));
		}
	}

	public override IEnumerator PreviewFunc(Vector3 dir)
	{
		foreach (Vector3 cell in GetReachableCells(dir))
		{
			gameManager.previewGameObjects.Add(Instantiate(previewCircle, cell, Quaternion.identity));
			GameObject goal = GetGoalAt(cell);
			if (goal != null)
			{
				goal.GetComponent<Animator>().enabled = true;
				goal.GetComponent<Animator>().Play("FinishBlink", 0, 0f);
			}
		}
		yield break;
	}

	private List<Vector3> GetReachableCells(Vector3 dir)
	{
		List<Vector3> cells = new List<Vector3>();
		Vector3 cell = transform.position;
		while (cells.Count < extendBox)
		{
			cell += dir;
			if (cell.x < 0 || cell.y < 0 || cell.x >= gameManager.widthBoard || cell.y >= gameManager.heightBoard)
			{
				break;
			}
			if (gameManager.board[(int)cell.x, (int)cell.y] == null)
			{
				cells.Add(cell);
			}
		}
		return cells;
	}

	private GameObject GetGoalAt(Vector3 cell)
	{
		foreach (GameObject goal in GameObject.FindGameObjectsWithTag("Finish"))
		{
			if (goal.transform.position == cell)
			{
				return goal;
			}
		}
		return null;
	}
}
