/*
 * One entry in the character list. It shows a character's level, name and class, and shares one
 * static selected reference with all other entries. A click clears the previous entry's flag and
 * takes over the reference, and each frame the indicator follows the flag. The static
 * first-selection flag means only the first MarkAsSelectedOnCreation call in the whole run
 * preselects an entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterPrefabUI : MonoBehaviour
{
    public Text CharacterInfo;
    public PlayerData PlayerData;
    public static CharacterPrefabUI selectedCharacterPrefab;
    public bool isSelected;
    public GameObject selectionInd;
    private static bool firstPrefabSelected = false;

    public void SetPlayerInfo(PlayerData playerData)
    {
        PlayerData = playerData;

        // Produces text such as "[5] Name, Fighter".
        CharacterInfo.text = string.Format("[{0}] {1}, {2}", playerData.playerLevel, playerData.playerName, playerData.playerClass);

    }

    public void Update()
    {
        if (isSelected)
        {
            selectionInd.SetActive(true);
            OnSelect();
        }
        else
        {
            selectionInd.SetActive(false);
        }

    }

    public void OnClick()
    {
        if (selectedCharacterPrefab != null)
        {
            selectedCharacterPrefab.isSelected = false;
        }

        isSelected = true;
        selectedCharacterPrefab = this;

        if (isSelected)
        {
            OnSelect();
        }
    }

    public void OnSelect()
    {
    }

    public void MarkAsSelectedOnCreation()
    {
        if (!firstPrefabSelected)
        {
            isSelected = true;
            selectedCharacterPrefab = this;
            firstPrefabSelected = true;  // Mark the first prefab as selected
        }
    }


}
