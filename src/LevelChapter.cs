using UnityEngine;
using System.Collections.Generic;

public class LevelChapter : MonoBehaviour {

    public int chapterNum = 1;

    private List<LevelBtn> levelBtns = new List<LevelBtn>();

    public List<LevelBtn> LevelBtns
    {
        get
        {
            return this.levelBtns;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public List<LevelBtn> LoadLevelBtns()
    {
        // Cleared and rebuilt from the child LevelBtn components, so calling it again does not add
        // duplicates. Inactive ones count too: PanelLevelSelect.Start loads them while the map is hidden.
        this.levelBtns.Clear();
        LevelBtn[] array_lb = this.GetComponentsInChildren<LevelBtn>(true);
        this.levelBtns.AddRange(array_lb);
        return this.levelBtns;
    }
}
