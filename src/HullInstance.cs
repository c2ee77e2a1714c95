using UnityEngine;

/// <summary>
/// Data asset for one hull, read by HullButton at Start.
/// </summary>
[System.Serializable]
[CreateAssetMenu(fileName = "Hull Instance", menuName = "New Hull")]
public class HullInstance : ScriptableObject
{
	//Data containg stats for a certain hull
	public string HullName;			//Name of Hull
	/// <summary>
	/// Added to base hull strength; shown as HullAddValue once equipped.
	/// </summary>
	public float HullStrength;		//Added Strength from base
	public Sprite HullIcon;			//Hull Icon UI button
	public int Cost;				//Cost of To Purchase
	[Multiline (3)]
	public string HullDesc;			//Desription of hull
}
