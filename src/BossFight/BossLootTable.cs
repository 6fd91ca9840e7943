/*
 * A ScriptableObject asset holding fifteen LootTable references. There is one for each pairing of
 * five group sizes (solo, duo, trio, small group, large group) with three tiers, and it is
 * creatable from the Custom asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Loot Table", menuName = "Custom/Boss Loot Table")]
public class BossLootTable : ScriptableObject
{
    public LootTable SoloTier1;
    public LootTable SoloTier2;
    public LootTable SoloTier3;

    public LootTable DuoTier1;
    public LootTable DuoTier2;
    public LootTable DuoTier3;

    public LootTable TrioTier1;
    public LootTable TrioTier2;
    public LootTable TrioTier3;

    public LootTable SmallGroupTier1;
    public LootTable SmallGroupTier2;
    public LootTable SmallGroupTier3;

    public LootTable LargeGroupTier1;
    public LootTable LargeGroupTier2;
    public LootTable LargeGroupTier3;
}
