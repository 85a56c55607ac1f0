using UnityEngine;

/// <summary>
/// An empty template component.
/// </summary>
public class NewBehaviourScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
