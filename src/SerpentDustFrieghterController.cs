/*
 * Accelerates the freighter forward toward MaxSpeed every frame and, the first time it leaves a
 * LevelBoundary trigger, runs the named Fungus flowchart block.
 */
using UnityEngine;
using Fungus;

public class SerpentDustFrieghterController : MonoBehaviour {

	public float MaxSpeed = 10f;
	public float Acceleration = 1f;
	public float CurrentSpeed;
	Flowchart ThisLevelFlowChart;
	public string FrieghterEscapeBlockName;
	/// <summary>
	/// Set after the escape block runs so that later exits from a boundary trigger do not run it
	/// again.
	/// </summary>
	bool BlockExecuted;
	
	void Start() {
	ThisLevelFlowChart = GameObject.FindGameObjectWithTag("FlowChart").GetComponent<Flowchart>();
	}
	
	// Update is called once per frame
	void Update () {
		CurrentSpeed = Mathf.MoveTowards(CurrentSpeed, MaxSpeed, Time.deltaTime*Acceleration);
		transform.Translate(Vector3.forward * CurrentSpeed * Time.deltaTime, Space.Self);
	}
	
	void OnTriggerExit(Collider other) {
	if(other.CompareTag("LevelBoundary") && BlockExecuted == false) {
	ThisLevelFlowChart.ExecuteBlock(FrieghterEscapeBlockName);
	BlockExecuted = true;
	}
	}
}
