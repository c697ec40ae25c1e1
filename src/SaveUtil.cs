/*
 * Keeps hidden clones of the main block as snapshots and can swap the live block for one of them.
 * SaveGame clones the current block. LoadGame destroys the live block, activates the oldest
 * snapshot, and points TetrisGenerator and Gameplay at it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveUtil : BaseSceneManager<SaveUtil>
{

    public List<GameObject> Fakeplato;
    GameObject MainPlato;
    // Use this for initialization
    void Start()
    {
        Fakeplato = new List<GameObject>();
        MainPlato = FindObjectOfType<MainBlock>().gameObject;
    }

    public void SaveGame()
    {
        // Drops the oldest clone once more than five exist, so at most six are kept.
        if (Fakeplato.Count > 5)
        {
            DestroyImmediate(Fakeplato[0]);
            Fakeplato.RemoveAt(0);
        }
        GameObject obj = Instantiate(MainPlato);
        obj.SetActive(false);
        Fakeplato.Add(obj);

    }
    public void LoadGame()
    {
        DestroyImmediate(MainPlato);
        // Needs at least one snapshot; the one at index 0 is the oldest.
        GameObject obj = Fakeplato[0];
        Fakeplato.RemoveAt(0);
        obj.SetActive(true);
        MainBlock mb = obj.GetComponent<MainBlock>();
        mb.RefreshBlocks();
        mb.RefreshCells();
        mb.checkfield = true;
        mb.RefreshGeneration();
        FindObjectOfType<TetrisGenerator>().tower = mb;
        Gameplay.Instance.tower = mb;
        MainPlato = mb.gameObject;
    }
}
