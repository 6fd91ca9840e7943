using UnityEngine;

namespace EldeRix
{
    // Execute in edit mode to reset the Matrices when not in play mode.
    [ExecuteAlways]

    // Adding this script to a gameobject will apply global wind settings to shaders which use ShaderLibrary/TopDownWind.hlsl
    // Essentially all wind settings for TopDown Engine shaders are controlled by this script.
    public class TopDownWind : MonoBehaviour
    {
        // The global wind strength.
        [Range(0,1)]
        public float WindStrength = 0.3f;

        Vector3 WindDirection;

        // Using the gameobject's right direction and this script will set a global wind shader property.
        void Update()
        {            
            // Only rotation matters here, since transform.right ignores scale.
            WindDirection = transform.right.normalized; // the right direction of the attached gameObject.
            // set the global Wind shader variable to be used by other shaders.
            Shader.SetGlobalVector("TD_WindDirection", WindDirection);
            // With ExecuteAlways these are pushed every frame in edit mode too. Shaders must use
            // exactly these property names.
            Shader.SetGlobalFloat("TD_WindStrength", WindStrength);
        }
    }
}
