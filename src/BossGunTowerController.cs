/*
 * Gun tower that starts with its screen indicators off and counts itself in a static level
 * counter. When it is disabled, the counter drops, and for 3, 2, 1 or 0 remaining towers, entry 0
 * to 3 of GunTowerDistroyedBlockNames runs as a Fungus block on the flowchart tagged FlowChart.
 * ScreenIndON turns the three indicators back on.
 */
using UnityEngine;
using Fungus;

//this controller needs to match the one named 'Mission4GunPhase3Controller'
public class BossGunTowerController : MonoBehaviour
{
    Flowchart ThisLevelFlowChart;
    public string[] GunTowerDistroyedBlockNames;

    OnScreenIndicator OnScreenInd;
    AddOffScreenIndicator OffScreenInd;
    TargetLeadIndicator TargetLeadInd;

    // Start is called before the first frame update
    void Start()
    {
        OnScreenInd = GetComponent<OnScreenIndicator>();
        OffScreenInd = GetComponent<AddOffScreenIndicator>();
        TargetLeadInd = GetComponent<TargetLeadIndicator>();
        OnScreenInd.enabled = false;
        OffScreenInd.enabled = false;
        TargetLeadInd.enabled = false;
        LevelCounters.EpisodeFivePhaseThreeShipCounter++;
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
    }

    void OnDisable()
    {
        LevelCounters.EpisodeFivePhaseThreeShipCounter--;

        int x = LevelCounters.EpisodeFivePhaseThreeShipCounter;
        // Four block names are needed; any other count runs no block.
        if (x == 3)
        {
            ThisLevelFlowChart.ExecuteBlock(GunTowerDistroyedBlockNames[0]);
        }

        if (x == 2)
        {
            ThisLevelFlowChart.ExecuteBlock(GunTowerDistroyedBlockNames[1]);
        }

        if (x == 1)
        {
            ThisLevelFlowChart.ExecuteBlock(GunTowerDistroyedBlockNames[2]);
        }

        if (x == 0)
        {
            ThisLevelFlowChart.ExecuteBlock(GunTowerDistroyedBlockNames[3]);
        }
    }

    public void ScreenIndON()
    {
        OnScreenInd.enabled = true;
        OffScreenInd.enabled = true;
        TargetLeadInd.enabled = true;
    }
}
