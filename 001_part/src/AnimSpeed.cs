using UnityEngine;

public class AnimSpeed : MonoBehaviour {

	// Use this for initialization
	void Start () {

		foreach (AnimationState state in gameObject.GetComponent<Animation>())
		{
			state.speed = 1.15f;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
