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
        CharacterTransport ct = Resources.Load<CharacterTransport>("CharacterTransport/CharacterTransport");
        
        ct.PlayerLevel = 1;
        ct.Playername = charName.text;
    }
}
