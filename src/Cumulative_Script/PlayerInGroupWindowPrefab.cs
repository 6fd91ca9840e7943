/*
 * One selectable player row in GroupWindow, holding the player, its class and the owning window.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInGroupWindowPrefab : MonoBehaviour
{
  public Player assignedPlayer;
  public PlayerClass assignedPlayerClass;

  public bool isSelected;

  public Image classPicture;
  public Text playerName;

  private GroupWindow parentScript;

  public Button button;
  public void SetInformation(Player player, GroupWindow parent)
  {
    assignedPlayer = player;
    assignedPlayerClass = player.GetPlayerClass();
    parentScript = parent;
    playerName.text = player.characterStatsBaseClass.characterName;
  }

  public void OnPrefabClicked()
  {
    // ChangeSelected clears every row and then calls SetSelected(true) on this one, so isSelected
    // is already true when the colour below is applied.
    parentScript.ChangeSelected(gameObject);
    if (isSelected)
    { 
      button.image.color = new Color(255f, 0f, 0f, 100f);
    }
    else
    {
      button.image.color = new Color(255f, 0f, 0f, 0f);
    }
  }

  /// <summary>
  /// Stores the flag and switches the button colour between its selected and unselected look.
  /// </summary>
  public void SetSelected(bool selected)
  {
    isSelected = selected;
    if (isSelected)
    { 
      button.image.color = new Color(255f, 0f, 0f, 100f);
    }
    else
    {
      button.image.color = new Color(255f, 0f, 0f, 0f);
    }
  }
}
