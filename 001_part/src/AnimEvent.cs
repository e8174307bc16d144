using UnityEngine;

public partial class AnimEvent : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	//动画事件包括镜头震动、特效产生
	//产生动画特效，target 要产生的物体
	public void InsEff(GameObject target)
	{
		Instantiate(target, transform.position, transform.rotation);
	}

	//摄像机震动
	public void CameraShake(string shakeName)
	{
		MCamera.GetComponent<Animation>().Play(shakeName);
	}
}
