/*
 * Holds a Fungus flowchart reference, a block name and a pickup sound for a collectible mission
 * item.
 */
using UnityEngine;
using Fungus;

public class MissionItemPickupController : MonoBehaviour
{
    private Flowchart ThisLevelFlowChart;
    public string FlowChartBlockNameToCall;
    public AudioClip PickUpSound;

    private void Start()
    {
    }
    private void OnTriggerEnter(Collider other)
    {
    }
}
