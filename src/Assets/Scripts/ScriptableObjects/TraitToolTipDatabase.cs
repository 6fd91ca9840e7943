/*
 * Asset holding a list of TraitTooltipData entries, created from the Custom/TraitToolTipDatabase
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "TraitToolTipDatabase", menuName = "Custom/TraitToolTipDatabase")]
public class TraitToolTipDatabase : ScriptableObject {
    public List<TraitTooltipData> data;

}
