/*
 * Asset holding the chosen player name, level and class.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/CharacterTransport")]
public class CharacterTransport : ScriptableObject
{
    public string Playername;
    public int PlayerLevel;
    public PlayerClass PlayerClass;
    
}
