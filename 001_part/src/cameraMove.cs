/*
 * Slides the object along world z at speed units per second while switchMove, on by default, stays
 * true.
 */
using UnityEngine;

public partial class cameraMove : MonoBehaviour {

	//摄像机沿z轴移动
	public cameraMove() {
		this.switchMove = true;
		this.speed = 1.30f;
	}

	private void Start() {
	}

	private void Update() {
		if (this.switchMove) {
			transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.z + (this.speed * Time.deltaTime)));
		}
	}
}
