using UnityEngine;

// Marks the root of a character (required by CharacterStatsBaseClass).
public class CharacterReferenceScript : MonoBehaviour
{
}
