/*
 * Acts as a one-shot dialogue trigger: the first player contact stops the running flowchart
 * blocks, starts the configured block, plays an optional sound and deactivates the holder.
 */
using UnityEngine;

public class DialogueSetHolder : MonoBehaviour
{
    private Fungus.Flowchart ThisLevelFlowChart;
    public string FlowChartBlockName;

    public AudioClip SFXToPlay;


    // Use this for initialization
    void Start ()
    {
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Fungus.Flowchart>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            // Stopping all blocks first keeps an earlier dialogue from running alongside the new
            // one.
            ThisLevelFlowChart.StopAllBlocks();
            ThisLevelFlowChart.ExecuteBlock(FlowChartBlockName);

            GetComponent<Collider>().enabled = false;
 
            if(SFXToPlay != null)
            {
                AudioManager.AudioControl.PlayClip(SFXToPlay);
            }

            gameObject.SetActive(false);
        }
    }
}
