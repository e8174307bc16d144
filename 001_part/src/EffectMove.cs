/*
 * Moves the object each frame at per-second rates along and around its local axes.
 */
using UnityEngine;
//机关移动脚本
public partial class EffectMove : MonoBehaviour
{
	void Start()
	{
	
	}
	void Update()
	{
		transform.Translate(x* Time.deltaTime,y* Time.deltaTime,z* Time.deltaTime);
		if(rx!=0||ry!=0||rz!=0)
		{
		transform.Rotate(rx* Time.deltaTime,ry* Time.deltaTime,rz* Time.deltaTime);
		}
	}
}
