/*
 * A free-fly camera controller. Start seeds the yaw and pitch from the initial rotation so the
 * first frame doesn't snap. Then, each frame while free look is on, mouse motion turns the view
 * and movement axes move the transform, with Left Shift choosing sprintSpeed.
 */
using UnityEngine;

namespace AQUAS_Lite
{
[AddComponentMenu("AQUAS Lite/Camera Navigation")]
public class AQUAS_Lite_CamNav : MonoBehaviour 
{	
	private float m_yaw;
	private float m_pitch;
	public bool freeLookEnabled = true;
	public bool showCursor = true;
	public float lookSpeed = 5.0f; 
	public float moveSpeed = 5.0f;
	public float sprintSpeed = 50.0f;
	
	void Start() 
	{ 
		m_yaw = transform.rotation.eulerAngles.y; 
		m_pitch = transform.rotation.eulerAngles.x;

		Cursor.visible = showCursor;
	}
		
	void Update() 
	{
		if (freeLookEnabled == true)
		{
			// Mouse look 
			m_yaw = (m_yaw + lookSpeed*Input.GetAxis("Mouse X")) % 360.0f ;
			m_pitch = (m_pitch - lookSpeed*Input.GetAxis("Mouse Y")) % 360.0f;		
			// Yaw turns about world up and pitch about the local right axis, so the camera never
			// rolls.
			transform.rotation = Quaternion.AngleAxis(m_yaw, Vector3.up) * Quaternion.AngleAxis(m_pitch, Vector3.right); 
			
			// Keyboard movement
			float speed = Time.deltaTime * ( (Input.GetKey(KeyCode.LeftShift)) ? sprintSpeed : moveSpeed );			
			float translationZ = (speed) * Input.GetAxis("Vertical"); 
			float translationX = (speed) * Input.GetAxis("Horizontal"); 
			// Q rises and E sinks along world up, whatever the view direction; holding both gives
			// zero.
			float translationY = speed * ( (Input.GetKey(KeyCode.Q) ? 1f : 0f) - (Input.GetKey(KeyCode.E) ? 1f : 0f) );  
			transform.position += transform.forward * translationZ + transform.right * translationX + Vector3.up * translationY;
		}
	}
}
}
