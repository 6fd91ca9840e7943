using UnityEngine;
using UnityEngine.UI;

public class CharacterNameLoad : MonoBehaviour
{
    InputField charName;
    // Start is called before the first frame update
    void Start()
    {
        charName = GetComponent<InputField>();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, copying the typed name into the shared asset and resetting its level
        // to 1.
        CharacterTransport characterTransport = Resources.Load<CharacterTransport>("CharacterTransport/CharacterTransport");
        
        characterTransport.PlayerLevel = 1;
        characterTransport.Playername = charName.text;
    }
}
