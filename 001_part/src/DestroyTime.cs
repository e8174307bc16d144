/*
 * Destroys its game object a set number of seconds after Awake.
 */
using UnityEngine;

public partial class DestroyTime : MonoBehaviour {

	//销毁时间
	public DestroyTime() {
		this.time = 5f;
	}

	private void Awake() {
		// Delay in seconds, five as set in the constructor.
		Destroy(gameObject, time);
	}
}
