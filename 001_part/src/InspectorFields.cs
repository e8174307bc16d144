/*
 * Only public fields of four partial classes: a GameObject, one float, a bool with a float, and
 * six floats.
 */
using UnityEngine;

//Inspector fields of the effect scripts
public partial class AnimEvent
{
	public GameObject MCamera;
}

public partial class DestroyTime
{
	public float time;
}

public partial class cameraMove
{
	public bool switchMove;
	public float speed;
}

public partial class EffectMove
{
	public float x, y, z, rx, ry, rz;
}
