/*
 * Keeps this UILabel showing the total coin count, refreshed every frame.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class CoinsLabel : MonoBehaviour {

	private UILabel label;
	void Start () 
	{
		label = GetComponent<UILabel>();
	}
	
	void Update () 
	{
		label.text = string.Format("{0:###,###}",UserPrefs.totalCoins);
	}
}
