/*
 * Shows the parent Enemy's configured target name on this object's TextMesh at start.
 */
using UnityEngine;

public class NameMeshTextEnemy : MonoBehaviour
{
    TextMesh textMesh;

    void Start()
    {
        textMesh = GetComponent<TextMesh>();
        textMesh.text = GetComponentInParent<Enemy>().statsSO.TargetName;
    }

}
