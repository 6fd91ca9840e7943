using UnityEngine;

// This class defines a custom attribute for marking fields as read-only in the inspector
public class ReadOnlyAttribute : PropertyAttribute
{
}
