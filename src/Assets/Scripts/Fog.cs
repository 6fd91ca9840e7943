/*
 * Drives the scene-wide fog density from where a "Player"-tagged collider sits inside this
 * object's trigger: fog is densest near the trigger's centre and thinnest toward its edge.
 * Entering seeds the smoothed value from the fog already in the scene. Each stay step then eases
 * toward a distance-based target, and leaving starts a coroutine that fades back to the minimum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FogController : MonoBehaviour
{
    private float maxFogDensity = 0.05f;
    private float minFogDensity = 0.003f;
    private float transitionDuration = 5f;

    private float currentFogDensity;
    private float targetFogDensity;
    void UpdateFogParameters(Collider fogCollider, Collider playerCollider)
    {
        float distance = Vector3.Distance(playerCollider.ClosestPoint(fogCollider.transform.position), fogCollider.transform.position);
        distance = Mathf.Clamp(distance, 0, fogCollider.bounds.extents.x);
        // The ratio runs from 0 at the centre to 1 at the x half-width. With extents.x 10 and
        // distance 5 it is 0.5, squared 0.25, so the target is 0.05 - 0.047 × 0.25 ≈ 0.038.
        float distanceRatio = distance / fogCollider.bounds.extents.x;

        targetFogDensity = Mathf.Lerp(maxFogDensity, minFogDensity, Mathf.Pow(distanceRatio, 2));
        // Each call closes the fraction deltaTime/5 of the remaining gap, about 0.4% with a 0.02 s
        // step, so density drifts toward the target rather than jumping.
        currentFogDensity = Mathf.Lerp(currentFogDensity, targetFogDensity, (Time.deltaTime / transitionDuration));
        RenderSettings.fogDensity = currentFogDensity;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Debug.Log("TriggerEntered");
            currentFogDensity = RenderSettings.fogDensity;
            UpdateFogParameters(this.GetComponent<Collider>(), other);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            UpdateFogParameters(this.GetComponent<Collider>(), other);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Debug.Log("TriggerLeft");
            StartCoroutine(FadeOutFog());
        }
    }

    IEnumerator FadeOutFog()
    {
        float elapsedTime = 0f;
        while (elapsedTime < transitionDuration)
        {
            // The lerp factor rises from 0 toward 1 over five seconds while starting from the
            // already-moved value, so the fade accelerates near its end. The assignment after the
            // loop lands exactly on the minimum.
            currentFogDensity = Mathf.Lerp(currentFogDensity, minFogDensity, elapsedTime / transitionDuration);
            RenderSettings.fogDensity = currentFogDensity;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        RenderSettings.fogDensity = minFogDensity;
    }
}
