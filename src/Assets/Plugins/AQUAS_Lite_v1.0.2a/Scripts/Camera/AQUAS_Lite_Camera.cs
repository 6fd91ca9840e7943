/*
 * At start, the attached camera is made to render depth unless it already has a depth texture mode
 * set.
 */
using UnityEngine;

namespace AQUAS_Lite
{
[AddComponentMenu("AQUAS Lite/AQUAS Lite Camera")]
[RequireComponent(typeof(Camera))]
public class AQUAS_Lite_Camera : MonoBehaviour 
{
	void Start()
	{
		Set();
	}

	void Set()
	{
		if(GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
		{
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
		}
	}
}
}
