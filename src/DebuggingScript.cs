/*
 * Lets a tester run one named Fungus flowchart block after forcing chosen objects on and off,
 * using the flowchart found by tag in Start.
 */
using UnityEngine;

public class DebuggingScript : MonoBehaviour
{
    private Fungus.Flowchart ThisLevelFlowChart;

    public GameObject[] NeedToBeActive;
    public GameObject[] NeedToNotBeActive;

	// Use this for initialization
	void Start ()
    {
        ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Fungus.Flowchart>();
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void TestBlock(string BlockNameToTest)
    {
        for(int i = 0; i < NeedToBeActive.Length; i++)
        {
            NeedToBeActive[i].SetActive(true);
        }

        for (int i = 0; i < NeedToNotBeActive.Length; i++)
        {
            NeedToNotBeActive[i].SetActive(false);
        }

        // Runs after the toggles so the block starts with the test setup in place; Start must have
        // run first or the flowchart reference is unset.
        ThisLevelFlowChart.ExecuteBlock(BlockNameToTest);
    }
}
