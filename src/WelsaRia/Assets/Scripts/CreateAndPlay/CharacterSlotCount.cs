/*
 * Each frame, shows used against available character slots from the account manager. Creation
 * stays enabled only while slots remain, and deletion only while at least one character exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSlotCount : MonoBehaviour
{
    public Text CharacterCount;
    AccountManager accountManager;
    public Button createButton;
    public Button deleteButton;

    public void Start()
    {
        accountManager = FindObjectOfType<AccountManager>();
    }

    public void Update()
    {
        int playerCount = accountManager.playersOnThisAccount.Count;
        int maxSlots = accountManager.accountData.CharacterSlots;
        CharacterCount.text = string.Format("{0}/{1} Characterslots used", playerCount, maxSlots);
        // Reset to true first so the button comes back once a slot frees up.
        createButton.interactable = true;

        if (playerCount >= maxSlots)
        {
            createButton.interactable = false;
        }  
        if (playerCount <= 0)
        {
            deleteButton.interactable = false;
        }
        else
        {
            deleteButton.interactable = true;
        }
        
    }
}
