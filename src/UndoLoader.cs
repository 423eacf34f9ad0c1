/*
 * Records undo steps as box-plus-blocks pairs and plays them back newest first. Blocks gathered in
 * blocksTemp are copied into a new UndoInfo by SaveUndo, and undo_id indexes the newest entry, or
 * is -1 when there are none.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UndoInfo {
    public Box box;
    public List<GameObject> blocks;

    //Load state of current undo and all blocks that has been removed and arise from it 
    public UndoInfo(Box box, List<GameObject> blocks) { 
        this.box = box;
        this.blocks = blocks;
    }
}

public class UndoLoader {
    private GameManager _gameManager;
    public List<UndoInfo> undos;
    public List<GameObject> blocksTemp;
    public int undo_id = -1; //id logic that represents current undo

    public UndoLoader(GameManager gameManager) {
        GameManager = gameManager;
        undos = new List<UndoInfo>();
        blocksTemp = new List<GameObject>();
        
    }

    public GameManager GameManager {
        get { return _gameManager; }
        set { _gameManager = value; }
    }

    public void SaveUndo(Box box) {
        // Copying the list keeps the saved blocks after blocksTemp is cleared below.
        UndoInfo newUndo = new UndoInfo(box, new List<GameObject>(blocksTemp));
        undos.Add(newUndo);
        undo_id++;
        blocksTemp.Clear();
    }
    public void RemoveUndo() {
        undos.RemoveAt(undo_id);
        undo_id--;
    }
    public IEnumerator DoUndo() {
        _gameManager.inputHandler.SetInputEnabled(false);
        _gameManager.isSelectingDirection  = false;
        _gameManager.selectedTransform = null;
        // Blocks leave newest first, 0.03 s apart, and each is destroyed 0.3 s after its exit
        // animation starts; with 5 blocks the loop takes 0.15 s, then 0.1 s more before the box
        // returns.
        for (int i = undos[undo_id].blocks.Count - 1; i >= 0; i--) {
            undos[undo_id].blocks[i].GetComponent<Animator>().Play("Saida", 0, 0);
            
            Object.Destroy(undos[undo_id].blocks[i].gameObject, 0.3f);
            yield return new WaitForSeconds(0.03f);
        }
        yield return new WaitForSeconds(0.1f);

        undos[undo_id].box.GetComponent<Animator>().Play("EntradaNum", 0, 0);
        undos[undo_id].box.enabled = true;
        // The entry is removed only after the box is re-enabled, and input unlocks 0.2 s later.
        RemoveUndo();
        yield return new WaitForSeconds(0.2f);
        _gameManager.SetSelected(null);
        _gameManager.inputHandler.SetInputEnabled(true);
        _gameManager.UpdateRestartButtonAnimationState();
    }
}
