using UnityEngine;

/// <summary>
/// Data asset for one engine, read by EngineButton at Start.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "Engine Instance", menuName = "New Engine")]
public class EngineInstance : ScriptableObject
{
	//Data containg stats for a certain engine
	public string EngineName;			//Name of Engine
	/// <summary>
	/// Added to the base max speed, so a value of 0 keeps the base speed.
	/// </summary>
	public float EngineAddSpeed;		//Added Movement Max Speed from base
	public float FuelRecharge;			//Rate of fuel recharge
	public Sprite EngineIcon;			//Engine Icon UI button
	public int Cost;					//Cost of To Purchase
	[Multiline (3)]
	public string EngineDesc;			//Desription of engine
}
