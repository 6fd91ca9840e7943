// Stand-in for UnityEngine's camera, screen, animation and rendering parts: nothing is drawn; components hold the
// values the game sets, the Animator keeps its parameters, and the Camera maps screen points to rays in one fixed way.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here; Unity reports the real window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public class Camera : Behaviour
    {
        // Screen pixels per degree away from the view direction: 1080 pixels span 60 degrees.
        const float PixelsPerDegree = 18f;

        public DepthTextureMode depthTextureMode { get; set; }

        // The enabled camera tagged "MainCamera" on an active object, else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                // Unity gives null when no enabled camera is tagged MainCamera; this stub falls
                // back to the first enabled one.
                return first;
            }
        }

        // A point right of the screen centre looks to the right (yaw), one above it looks up (pitch).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            double yaw = (pos.x - Screen.width / 2f) / PixelsPerDegree * Mathf.Deg2Rad;
            double pitch = (pos.y - Screen.height / 2f) / PixelsPerDegree * Mathf.Deg2Rad;
            var local = new Vector3((float)(Math.Cos(pitch) * Math.Sin(yaw)), (float)Math.Sin(pitch), (float)(Math.Cos(pitch) * Math.Cos(yaw)));
            return new Ray(transform.position, transform.rotation * local);
        }

        // The inverse of ScreenPointToRay; z is the depth along the camera's view direction.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            double yaw = Math.Atan2(local.x, local.z) * Mathf.Rad2Deg, pitch = Math.Atan2(local.y, Math.Sqrt(local.x * local.x + local.z * local.z)) * Mathf.Rad2Deg;
            return new Vector3(Screen.width / 2f + (float)yaw * PixelsPerDegree, Screen.height / 2f + (float)pitch * PixelsPerDegree, local.z);
        }
    }

    public class AudioListener : Behaviour { }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    // Keeps the parameters the game sets (bools and triggers); there are no states or clips.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public float speed { get; set; } = 1f;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        /// <summary>
        /// Always a zero length here; Unity gives the current state's real info.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => default;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class AnimationClip : Object { }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public static class RenderSettings
    {
        public static float fogDensity { get; set; }
    }

    // Nothing is drawn, so global shader values go nowhere.
    public static class Shader
    {
        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalVector(string name, Vector4 value) { }
    }
}
