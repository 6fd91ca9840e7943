/*
 * Builds hover tooltips for items, effects, traits, skills and enemies, each in a freshly
 * instantiated tooltip prefab. Every Show method cancels the build still pending in hoverCoroutine
 * and starts a coroutine that waits hoverTimeThreshold seconds of frame time, then calls the
 * matching Update method. Each Update method first calls CreateNewTooltip, which stops the running
 * live updater and caches the new prefab's icon and text slots. It then fills the slots through a
 * running index, hides the blank ones and starts a layout refresh. Effect durations and skill
 * cooldowns keep rewriting the last text slot through effectUpdateCoroutine, and pressing H copies
 * the visible tooltip into a pinned snapshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ToolTipManagerUIBuilder : ToolTipManager
{
    //Item ToolTip
    private Image icon;
    /// <summary>
    /// Text slots of the current tooltip instance, replaced by CreateNewTooltip. Builders fill them
    /// from index 0 and keep the last slot for live cooldown or duration text, so the prefab needs
    /// more slots than the highest index any builder reaches.
    /// </summary>
    private Text[] infoTextArray;

    /// <summary>
    /// Full cooldown of the last consumable item shown. UpdateItemTooltip sets it, and
    /// UpdateCooldownText falls back to it when no cooldown is running.
    /// </summary>
    private float baseCooldown = 0f;

    /// <summary>
    /// One handle shared by every kind of hover, so a new hover of any kind cancels a build that is
    /// still waiting on an earlier one.
    /// </summary>
    private Coroutine hoverCoroutine;
    /// <summary>
    /// Frame times are summed until they reach this value, so at 60 frames per second each Build
    /// coroutine waits about 36 frames.
    /// </summary>
    public float hoverTimeThreshold = 0.6f; // Hover time in seconds before the tooltip is built

    private InventoryDisplay inventoryDisplay;
    public Coroutine currentTooltipCoroutine;
    /// <summary>
    /// Live updater for an effect's remaining duration or a skill's cooldown. Both write to the
    /// last text slot, so only one runs at a time, and CreateNewTooltip stops it before the slots
    /// are replaced.
    /// </summary>
    private Coroutine effectUpdateCoroutine;

    private PlayerStats playerStats;
    private PlayerStatsFighter statsFighter;
    private PlayerSkillManager playerCombat;
    private Player player;
    private PlayerStatsSwordmaster statsSwordmaster;
    private PlayerStatsMage statsMage;
    private PlayerStatsSkinchanger statsSkinchanger;

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.H)) // H pins a snapshot of the current tooltip
        {
            // CreateSnapshotTooltip does nothing when no tooltip exists or is active, so the key
            // can be pressed at any time.
            CreateSnapshotTooltip();
        }
    }

    public override void Start()
    {
        // Base setup runs first, and then the player-side components are cached. The stats lookups
        // search this object's parents, so the manager has to sit inside the player hierarchy for
        // them to be found.
        base.Start();
        inventoryDisplay = playerLevel.GetComponentInChildren<InventoryDisplay>(true); //InventoryDisplay needs to be in player
        player = GetComponentInParent<Player>();
        playerCombat = player.GetComponent<PlayerSkillManager>();

        // Class-specific stats components. Of these, UpdateDamageNumbers reads only the Fighter
        // and Swordmaster ones.
        playerStats = GetComponentInParent<PlayerStats>();
        statsFighter = GetComponentInParent<PlayerStatsFighter>();
        statsMage = GetComponentInParent<PlayerStatsMage>();
        statsSkinchanger = GetComponentInParent<PlayerStatsSkinchanger>();
        statsSwordmaster = GetComponentInParent<PlayerStatsSwordmaster>();
    }

    public void StopToolTipBuilding()
    {
        HideTooltip();
    }


    #region ITEMS

    public void ShowItemToolTip(Item item)
    {
        if (hoverCoroutine != null)
        {
            StopCoroutine(hoverCoroutine);
        }

        // Returning here comes after the earlier build was already stopped, so hovering an empty
        // slot (stack size 0) cancels a pending tooltip without opening one.
        if (item.stackSize == 0) { return; }

        hoverCoroutine = StartCoroutine(BuildItemCoroutine(item));
    }

    private IEnumerator BuildItemCoroutine(Item item)
    {
        float holdDuration = 0f;

        // Time.deltaTime follows the game's time scale. Stopping the coroutine on any frame before
        // the threshold is reached cancels the build.
        while (holdDuration < hoverTimeThreshold)
        {
            holdDuration += Time.deltaTime;
            yield return null;
        }

        UpdateItemTooltip(item);
    }

    public void UpdateItemTooltip(Item item)
    {
        // An item without its data asset gets it looked up by ID before any of its fields are read
        // below.
        if (item.itemData == null)
        {
            item.itemData = item.GetInventoryItemData(item.itemID);
        }

        CreateNewTooltip();
        //Make all text blank, so that a different tooltip doesnt still have the im the text boxes any more
        foreach (Text info in infoTextArray)
        {
            info.text = "";
        }

        // Slot layout is 0 name, 1 rarity, 2 item level, 3 consumed note and 4 minimum level.
        // Slots 3 and 4 are stepped over even when blank, so later lines keep their place, while
        // the not-destroyable and class lines take a slot only when shown.
        int i = 0;
        //First Layer
        icon.color = new Color(255, 255, 255, 255); // Make it show
        icon.sprite = item.itemData.Icon;
        infoTextArray[i].text = item.itemData.DisplayName + "";
        i++;

        infoTextArray[i].text = item.itemData.itemRarety.ToString();
        i++;

        infoTextArray[i].text = string.Format("Itemlevel: {0}", item.itemItemLevel);
        i++;

        if(item.itemData.consumedOnUse == true) 
        {
            infoTextArray[i].text = EffectColors.errorColor + "Consumed on Use" + EffectColors.endColor;
        }
        i++;

        if (item.itemData.minLevel > 0)
        {
            // Red when the player is below the required level and white otherwise, so the line
            // appears for every item that has a minimum level.
            if (playerLevel.GetCurrentLevel() < item.itemData.minLevel)
            {
                infoTextArray[i].text = string.Format("<color=#FF0000>Minimum Level:  {0}</color>", item.itemData.minLevel);
                i++;

            }
            else
            {
                infoTextArray[i].text = string.Format("<color=#FFFFFF>Minimum Level:  {0}</color>", item.itemData.minLevel);
                i++;
            }
        }
        else
        {
            i++;
        }
        
        if (item.itemData.NotDestroyable == true)
        {
            infoTextArray[i].text = "<color=#FF0000>Not Destroyable</color>";
            i++;
        }

        // The class line takes a slot only when a class is required and the player's class
        // differs; items requiring PlayerClass.None never show it.
        if (item.itemData.requiredClass != PlayerClass.None && player.GetPlayerClass() != item.itemData.requiredClass) // Check only if required class
        {
            infoTextArray[i].text = string.Format("<color=#FF0000>Required Class: {0}</color>", item.itemData.requiredClass);
            i++;
        }

        // With neither optional line shown, the description lands in slot 5 and the effect in slot
        // 6. A not-destroyable item needing another class pushes them to slots 7 and 8.
        infoTextArray[i].text = item.itemData.Description + "";
        i++;

        infoTextArray[i].text = GetItemEffect(item);
        i++;

        // baseCooldown must be set before UpdateCooldownText runs, because that method shows it
        // when no cooldown is running.
        if(item.itemData.itemType == ItemType.Consumable)
        {
            baseCooldown = item.itemData.consumableEffect.cooldownClass.cooldown;
        }
        

        if (item.itemData.itemType == ItemType.Consumable)
        {
            // Written to the last slot rather than slot i, so the cooldown stays at the bottom
            // however many lines came before it.
            infoTextArray.Last().text = UpdateCooldownText(item);
        }

        // Blank slots are deactivated so they take no room. This covers slots stepped over by the
        // index and empty effect strings.
        foreach (Text info in infoTextArray)
        {
            if (info.text == "")
            {
                info.gameObject.SetActive(false);
            }
            else
            {
                info.gameObject.SetActive(true);
            }
        }

        StartCoroutine(UpdateLayoutDelayed());
    }

    public string UpdateCooldownText(Item item)
    {
        // Three cases by remaining time. A positive value is rounded to whole seconds (3.6 shows
        // 4s), exactly zero shows the full baseCooldown, and a negative value gives an empty
        // string, which hides the slot.
        float remainingCooldown = inventoryDisplay.GetRemainingCooldown(item.itemData.consumableEffect.cooldownClass.ID);
        if (remainingCooldown > 0)
        {
            return string.Format("Cooldown: {0}s", Mathf.RoundToInt(remainingCooldown));
        }
        else if (remainingCooldown == 0)
        {
            return string.Format("Cooldown: {0}s", baseCooldown);
        }
        else
        {
            return "";
        }
    }

    public string GetItemEffect(Item item)
    {
        // Consumables and equipment get an effect line; every other item type returns an empty
        // string, which hides the slot.
        if (item.itemData.itemType == ItemType.Consumable)
        {
            switch (item.itemData.consumableEffect.effectType)
            {
                case ConsumableType.healPotion:
                    return string.Format("+{0}% of Maximum Health", item.itemData.consumableEffect.effectValue);

                case ConsumableType.ItemGain:
                    // Two granted items give a "Contains:" line followed by each display name on
                    // its own line.
                    var itemNames = new List<string>();
                    foreach (ItemGainItemData itemGainData in item.itemData.consumableEffect.items)
                    {
                        itemNames.Add(itemGainData.ItemData.DisplayName); // Collect the item names
                    }

                    var joinedNames = string.Join("\n", itemNames); // Join item names with a newline for better readability
                    joinedNames = "Contains:\n" + joinedNames;
                    return joinedNames;
                case ConsumableType.gainEffect:
                    return "";
                default:
                    return "";
            }
        }
        else if (item.itemData.itemType == ItemType.Equipment)
        {
            // Fixed display order, so stats appear in this sequence however item.stats is ordered.
            // Stat types missing from this list are never shown, and if a type appears twice on an
            // item only its first entry is used.
            Stat.StatType[] statOrder = new Stat.StatType[]
            {
        Stat.StatType.Health,
        Stat.StatType.Damage,
        Stat.StatType.Heal,
        Stat.StatType.AttackDuration,
        Stat.StatType.CritChance,
        Stat.StatType.CritMultiplier,
        Stat.StatType.OutgoingDamage,
        Stat.StatType.IncomingDamage,
        Stat.StatType.IncomingHealing,
        Stat.StatType.CritRating,
        Stat.StatType.OutgoingDamageRating,
        Stat.StatType.IncomingDamageRating,
        Stat.StatType.IncomingHealingRating
            };

            // An item with none of the listed stats returns an empty string, so its effect slot is
            // hidden.
            List<string> statTexts = new List<string>();

            // Iterate through the predefined statOrder to ensure the correct sequence
            foreach (Stat.StatType statType in statOrder)
            {
                // Find the matching stat in item.stats
                Stat stat = item.stats.FirstOrDefault(stat => stat.statType == statType);
                if (stat != null)
                {
                    statTexts.Add(GetFormattedStatText(stat));
                }
            }

            // Join the statTexts with a newline character (\n)
            return string.Join("\n", statTexts);
        }


        else
        {
            return "";
        }
    }


    private string GetFormattedStatText(Stat stat)
    {
        // For most types a negative value is red, and zero or positive is green with a plus sign.
        // For IncomingDamage and IncomingDamageRating the colors are swapped, so IncomingDamage -5
        // is green "-5% IncomingDamage" while OutgoingDamage -5 is red. CritChance,
        // IncomingDamage, OutgoingDamage and IncomingHealing carry a percent sign.
        switch (stat.statType)
        {
            // Damage and Heal are always green with no added sign, whatever their value.
            case Stat.StatType.Damage:
                return string.Format("<color=#00FF00>{0} {1}</color>", stat.GetStatValue(), stat.statType);
            case Stat.StatType.Heal:
                return string.Format("<color=#00FF00>{0} {1}</color>", stat.GetStatValue(), stat.statType);

            case Stat.StatType.CritChance:
                if (stat.GetStatValue() < 0)
                {
                    return string.Format("<color=#FF0000> {0}% {1}</color>", stat.GetStatValue(), stat.statType);
                }
                else
                {
                    return string.Format("<color=#00FF00> +{0}% {1}</color>", stat.GetStatValue(), stat.statType);
                }
            case Stat.StatType.IncomingDamage:
                if (stat.GetStatValue() < 0)
                {
                    return string.Format("<color=#00FF00>{0}% {1}</color>", stat.GetStatValue(), stat.statType);
                }
                else
                {
                    return string.Format("<color=#FF0000>+{0}% {1}</color>", stat.GetStatValue(), stat.statType);
                }
            case Stat.StatType.OutgoingDamage:
                if (stat.GetStatValue() < 0)
                {
                    return string.Format("<color=#FF0000>{0}% {1}</color>", stat.GetStatValue(), stat.statType);
                }
                else
                {
                    return string.Format("<color=#00FF00>+{0}% {1}</color>", stat.GetStatValue(), stat.statType);
                }
            case Stat.StatType.Health:
                if (stat.GetStatValue() < 0)
                {
                    return string.Format("<color=#FF0000>{0} {1}</color>", stat.GetStatValue(), stat.statType);
                }
                else
                {
                    return string.Format("<color=#00FF00>+{0} {1}</color>", stat.GetStatValue(), stat.statType);

                }
            case Stat.StatType.CritMultiplier:
                if (stat.GetStatValue() < 0)
                {
                    return string.Format("<color=#FF0000>{0} {1}</color>", stat.GetStatValue(), stat.statType);
                }
                else
                {
                    return string.Format("<color=#00FF00>+{0} {1}</color>", stat.GetStatValue(), stat.statType);
                }
            case Stat.StatType.IncomingHealing:
                if (stat.GetStatValue() < 0)
                {
                    return string.Format("<color=#FF0000>{0}% {1}</color>", stat.GetStatValue(), stat.statType);
                }
                else
                {
                    return string.Format("<color=#00FF00>+{0}% {1}</color>", stat.GetStatValue(), stat.statType);

                }
            case Stat.StatType.CritRating:
                if (stat.GetStatValue() < 0)
                {
                    return string.Format("<color=#FF0000>{0} Critical Rating </color>", stat.GetStatValue());
                }
                else
                {
                    return string.Format("<color=#00FF00>+{0} Critical Rating </color>", stat.GetStatValue());
                }
            case Stat.StatType.IncomingDamageRating:
                if (stat.GetStatValue() < 0)
                {
                    return string.Format("<color=#00FF00>{0} Incoming Damage Rating </color>", stat.GetStatValue());
                }
                else
                {
                    return string.Format("<color=#FF0000>+{0} Incoming Damage Rating </color>", stat.GetStatValue());
                }
            case Stat.StatType.OutgoingDamageRating:
                if (stat.GetStatValue() < 0)
                {
                    return string.Format("<color=#FF0000>{0} Outgoing Damage Rating </color>", stat.GetStatValue());
                }
                else
                {
                    return string.Format("<color=#00FF00>+{0} Outgoing Damage Rating </color>", stat.GetStatValue());
                }
            case Stat.StatType.IncomingHealingRating:
                if (stat.GetStatValue() < 0)
                {
                    return string.Format("<color=#FF0000>{0} Incoming Healing Rating </color>", stat.GetStatValue());
                }
                else
                {
                    return string.Format("<color=#00FF00>+{0} Incoming Healing Rating </color>", stat.GetStatValue());
                }

            // Types without a case, such as AttackDuration from statOrder, show green with the raw
            // value and no sign.
            default:
                return string.Format("<color=#00FF00>{0} {1}</color>", stat.GetStatValue(), stat.statType);
        }
    }
    #endregion

    #region EFFECTS

    public void ShowEffectTooltip(EffectScript effectScript)
    {
        if (hoverCoroutine != null)
        {
            StopCoroutine(hoverCoroutine);
        }
        hoverCoroutine = StartCoroutine(BuildEffectToolTip(effectScript));
    }

    private IEnumerator BuildEffectToolTip(EffectScript effectScript)
    {
        float holdDuration = 0f;

        while (holdDuration < hoverTimeThreshold)
        {
            holdDuration += Time.deltaTime;
            yield return null;
        }

        UpdateEffectToolTip(effectScript);

        // Only timed effects get a live countdown. It is stored in effectUpdateCoroutine so the
        // next tooltip build can stop it.
        if (effectScript.defaultEffectData.hasDuration)
        {
            effectUpdateCoroutine = StartCoroutine(UpdateDurationText(effectScript));
        }
    }

    private IEnumerator UpdateDurationText(EffectScript effectScript)
    {
        infoTextArray.Last().gameObject.SetActive(true); // the line of the time left, empty when the tooltip was built
        // Runs until the effect object is destroyed, which Unity's null comparison detects, or
        // until it no longer has a duration.
        while (effectScript != null && effectScript.defaultEffectData.hasDuration)
        {
            if (effectScript.GetComponent<EffectPrefabScript>())
            {
                // remainingDuration is rounded first, so its fractional part is zero and the wait
                // below is always one second. For example, 4.3 left shows 4s and the next update
                // comes a second later.
                float time = Mathf.Round(effectScript.GetComponent<EffectPrefabScript>().remainingDuration);
                infoTextArray.Last().text = time.ToString() + "s";

                // Calculate the time until the next second
                float timeUntilNextSecond = 1f - (time - Mathf.Floor(time));

                // Wait until the next second
                yield return new WaitForSeconds(timeUntilNextSecond);
            }
            else
            {
                // Effects without an EffectPrefabScript are polled through GetRemainingDuration
                // every 0.05 seconds instead.
                float time = Mathf.Round(effectScript.GetRemainingDuration());
                infoTextArray.Last().text = time.ToString() + "s";

                yield return new WaitForSeconds(0.05f); // Wait for some frame before updating again
            }

            
        }
    }
    public void UpdateEffectToolTip(EffectScript effectScript)
    {
        CreateNewTooltip();
        //Make all text blank, so that a different tooltip doesnt still have the im the text boxes any more
        foreach (Text info in infoTextArray)
        {
            info.text = "";
        }

        // Slots 0 to 2 hold name, description and effect text. The last slot stays blank here and
        // is filled by UpdateDurationText for timed effects.
        EffectData effectData = effectScript.defaultEffectData;

        int i = 0;
        //First Layer
        icon.color = new Color(255, 255, 255, 255); // Make it show
        icon.sprite = effectData.icon;
        infoTextArray[i].text = effectData.effectName;
        i++;

        infoTextArray[i].text = effectData.effectDescription;
        i++;

        infoTextArray[i].text = effectScript.GetEffectEffect();
        i++;

        foreach (Text info in infoTextArray)
        {
            if (info.text == "")
            {
                info.gameObject.SetActive(false);
            }
            else
            {
                info.gameObject.SetActive(true);
            }
        }

        StartCoroutine(UpdateLayoutDelayed());
    }
    #endregion

    #region TRAITS

    public void ShowTraitTooltip(TraitTooltipData tooltipData, TraitClass traitClass)
    {
        if (hoverCoroutine != null)
        {
            StopCoroutine(hoverCoroutine);
        }
        hoverCoroutine = StartCoroutine(BuildTraitTooltip(tooltipData, traitClass));
    }

    private IEnumerator BuildTraitTooltip(TraitTooltipData tooltipData, TraitClass traitClass)
    {
        float holdDuration = 0f;

        while (holdDuration < hoverTimeThreshold)
        {
            holdDuration += Time.deltaTime;
            yield return null;
        }

        UpdateTraitTooltip(tooltipData, traitClass);
    }

    public void UpdateTraitTooltip(TraitTooltipData tooltipData, TraitClass traitClass)
    {
        // Missing data leaves the current tooltip as it is and creates no new instance.
        if (tooltipData == null)
        {
            return;
        }
        CreateNewTooltip();
        //Make all text blank, so that a different tooltip doesnt still have the im the text boxes any more
        foreach (Text info in infoTextArray)
        {
            info.text = "";
        }

        int i = 0;
        //First Layer
        icon.color = new Color(255, 255, 255, 255); // Make it show
        icon.sprite = tooltipData.image;
        infoTextArray[i].text = tooltipData.title;
        i++;

        infoTextArray[i].text = tooltipData.description;
        i++;

        infoTextArray[i].text = tooltipData.Effect;
        i++;

        // The requirement line goes into slot 3 without advancing the index, since it is the last
        // line written.
        infoTextArray[i].text = traitClass.GetTraitRequirementString();

        foreach (Text info in infoTextArray)
        {
            if (info.text == "")
            {
                info.gameObject.SetActive(false);
            }
            else
            {
                info.gameObject.SetActive(true);
            }
        }

        StartCoroutine(UpdateLayoutDelayed());
    }
    #endregion

    #region SKILLS
    public void ShowSkillTooltip(Skill assignedSkill)
    {
        if (hoverCoroutine != null)
        {
            StopCoroutine(hoverCoroutine);
        }
        hoverCoroutine = StartCoroutine(BuildSkillToolTip(assignedSkill));
    }

    private IEnumerator BuildSkillToolTip(Skill assignedSkill)
    {
        float holdDuration = 0f;

        while (holdDuration < hoverTimeThreshold)
        {
            holdDuration += Time.deltaTime;
            yield return null;
        }

        UpdateSkillTooltip(assignedSkill);
    }

    /// <summary>
    /// Unlike the other builders, this one starts its own live updater, the cooldown countdown,
    /// before blank slots are hidden.
    /// </summary>
    public void UpdateSkillTooltip(Skill assignedSkill)
    {
        CreateNewTooltip();

        // Clear all previous text
        foreach (Text info in infoTextArray)
        {
            info.text = "";
        }

        int i = 0;

        // First Layer: Icon and SkillTypes
        icon.color = new Color(255, 255, 255, 255); // Make the icon visible
        icon.sprite = assignedSkill.Icon;
        infoTextArray[i].text = assignedSkill.SkillName;
        i++;
        // Enum names are joined with commas and underscores become hyphens, so a value named A_B
        // shows as A-B.
        infoTextArray[i].text = string.Join(", ", assignedSkill.SkillEffectTypes.Select(type => type.ToString().Replace("_", "-")));
        i++;
        infoTextArray[i].text = string.Join(", ", assignedSkill.SkillTypes.Select(type => type.ToString().Replace("_", "-")));
        i++;
        // Duration is divided by the player's attack duration stat and rounded to three decimals;
        // 2 seconds with attack duration 1.25 shows 1.6s. Skills without a duration skip both the
        // line and its slot.
        if (assignedSkill.skillDuration > 0)
        {
            infoTextArray[i].text = "Duration: " + System.Math.Round(assignedSkill.skillDuration / playerStats.GetAttackDuration(), 3).ToString() + "s";
            i++;
        }
        
        infoTextArray[i].text = "Range: " + assignedSkill.skillRange.ToString() + "m";
        // Ranges above 100 or at or below zero are blanked so the slot is hidden. The index still
        // advances, keeping later slots fixed.
        if (assignedSkill.skillRange > 100 || assignedSkill.skillRange <= 0)
        {
            infoTextArray[i].text = "";
        }
        i++;
        // Second Layer: SkillEffect

        infoTextArray[i].text = assignedSkill.Description;
        i++;
        // Extra lines from other components for this skill; the result is empty, and the slot
        // hidden, when none apply.
        infoTextArray[i].text = GetSkillEffectFromOtherSources(assignedSkill.SkillID);
        i++;
        infoTextArray[i].text = UpdateDamageNumbers(assignedSkill) + "";
        i++;

        // Placeholder so the last slot is not blank when the activation loop below runs. The
        // cooldown coroutine then overwrites it.
        infoTextArray.Last().text = "Cooldown:";
        if (effectUpdateCoroutine != null)
        {
            StopCoroutine(effectUpdateCoroutine);
        }
        effectUpdateCoroutine = StartCoroutine(UpdateCooldownInRealTime(assignedSkill));

        // Hide unused text elements
        foreach (Text info in infoTextArray)
        {
            if (info.text == "")
            {
                info.gameObject.SetActive(false);
            }
            else
            {
                info.gameObject.SetActive(true);
            }
        }

        StartCoroutine(UpdateLayoutDelayed());
    }


    public string UpdateDamageNumbers(Skill assignedSkill)
    {
        // Only Fighter and Swordmaster get class-specific text from their stats components. A null
        // skill and every other class return the text of playerStats.NullRef().
        if (assignedSkill == null)
        {
            return playerStats.NullRef().ToString();
        }

        else
        {

            switch (player.GetPlayerClass())
            {
                case PlayerClass.Fighter:
                    return statsFighter.GetSkillEffect(assignedSkill);

                case PlayerClass.Mage:
                    return playerStats.NullRef().ToString();

                case PlayerClass.Skinchanger:
                    return playerStats.NullRef().ToString();

                case PlayerClass.Swordmaster:
                    return statsSwordmaster.GetSkillEffect(assignedSkill);

                default:
                    return playerStats.NullRef().ToString();

            }
        }
        
    }

    public string GetSkillEffectFromOtherSources(int skillID)
    {
        // Searches every IToolTipSkillAddition under the player, inactive ones included, and keeps
        // those whose skills list holds this ID. Their nonempty texts are joined with newlines, so
        // two matching sources give two lines and none gives an empty string.
        var modifiedTexts = GetComponentInParent<Player>().GetComponentsInChildren<IToolTipSkillAddition>(true)
                                    .Where(listener => listener.skills.Any(s => s.SkillID == skillID)) // Filter listeners with matching skill
                                    .Select(listener => listener.ModifyTooltip(skillID)) // Select the modified text
                                    .Where(modText => !string.IsNullOrEmpty(modText)); // Filter out empty strings

        return string.Join("\n", modifiedTexts);
    }

    public void UpdateCooldownText(float remainingCooldown, Skill assignedSkill)
    {
        
        // Positive time is shown to one decimal, so 2.46 becomes 2.5s. Zero or less shows the
        // skill instance's full cooldown.
        if (remainingCooldown > 0)
        {
            infoTextArray.Last().text = string.Format("Cooldown: {0}s", Math.Round(remainingCooldown, 1));
        }
        else
        {
            infoTextArray.Last().text = string.Format("Cooldown: {0}s", Math.Round(playerCombat.GetSkillInstanceToSkill(assignedSkill).GetCooldown(), 1));
        }
        
    }

    // Coroutine for continuous updating of cooldown
    private IEnumerator UpdateCooldownInRealTime(Skill assignedSkill)
    {
        // Waits until the skill manager has an instance for this skill, because every later step
        // reads that instance's cooldown.
        yield return new WaitUntil(() => playerCombat.GetSkillInstanceToSkill(assignedSkill) != null);
        // Polls every 0.1 seconds while the cooldown is running. A skill that is not on cooldown
        // falls straight through to the final line showing its full cooldown.
        while (assignedSkill != null && playerCombat.GetSkillInstanceToSkill(assignedSkill).GetCooldownRemaining() > 0)
        {
            UpdateCooldownText(playerCombat.GetSkillInstanceToSkill(assignedSkill).GetCooldownRemaining(), assignedSkill);

            yield return new WaitForSeconds(0.1f); // Update interval for smooth animation
        }

        // Final update when cooldown ends
        UpdateCooldownText(0f, assignedSkill);
    }


    #endregion

    #region ENEMIES
    public void ShowToolTipForObject(GameObject hoveredObject)
    {
        // Only objects with an Enemy among their parents start a build; hovering anything else
        // leaves any pending build running.
        if (hoveredObject.GetComponentInParent<Enemy>() != null)
        {
            if (hoverCoroutine != null)
            {
                StopCoroutine(hoverCoroutine);
            }
            hoverCoroutine = StartCoroutine(BuildEnemyCoroutine(hoveredObject.GetComponentInParent<Enemy>()));
        }
    }

    private IEnumerator BuildEnemyCoroutine(Enemy enemy)
    {
        float holdDuration = 0f;

        while (holdDuration < hoverTimeThreshold)
        {
            holdDuration += Time.deltaTime;
            yield return null;
        }

        UpdateEnemyTooltip(enemy);
    }

    public void UpdateEnemyTooltip(Enemy enemy)
    {
        CreateNewTooltip();
        //Make all text blank, so that a different tooltip doesnt still have the im the text boxes any more
        foreach (Text info in infoTextArray)
        {
            info.text = "";
        }

        int i = 0;
        //First Layer
        icon.color = new Color(255, 255, 255, 0); // Hide the icon

        // The icon is made transparent rather than disabled, and the exact color check in
        // CopyTooltipData then disables it in snapshots.
        infoTextArray[i].text = enemy.statsSO.TargetName + "";
        i++;

        infoTextArray[i].text = enemy.statsSO.Difficulty.ToString();
        i++;

        // Shows current health, maximum health and the current share as a percentage rounded to
        // two decimals.
        infoTextArray[i].text = string.Format("Health: {0}/{1} - {2}%", enemy.currentHealth.Value, enemy.maxHealth.Value, Math.Round(enemy.currentHealth.Value/enemy.maxHealth.Value * 100,2));
        i++;


        foreach (Text info in infoTextArray)
        {
            if (info.text == "")
            {
                info.gameObject.SetActive(false);
            }
            else
            {
                info.gameObject.SetActive(true);
            }
        }

        StartCoroutine(UpdateLayoutDelayed());
    }
    #endregion

    #region CREATE OBJECTS

    public GameObject tooltipHolder;
    public GameObject tooltipPrefab;
    public GameObject snapShotObject;

    public void CreateNewTooltip()
    {
        // Must run before any slot is written. It stops the live updater still tied to the
        // previous instance, then instantiates a new prefab under tooltipHolder and caches the
        // slots and icon that every builder uses.
        if (effectUpdateCoroutine != null)
        {
            StopCoroutine(effectUpdateCoroutine);
        }
        // Each build makes a new instance and stores it in the inherited toolTip field, which
        // CreateSnapshotTooltip checks.
        toolTip = Instantiate(tooltipPrefab, tooltipHolder.transform);
        infoTextArray = toolTip.GetComponent<ToolTipHolder>().infoTextArray;
        icon = toolTip.GetComponent<ToolTipHolder>().icon;
    }

    private void CreateSnapshotTooltip()
    {
        // Check if toolTip is null or not active, do nothing if so
        if (toolTip == null || !toolTip.activeSelf)
        {
            return;
        }

        // Instantiate the snapshot prefab at the exact position of the tooltip area (no need for Y offset yet)
        GameObject snapshot = Instantiate(snapShotObject, toolTip.transform.parent.position, Quaternion.identity);
        // The snapshot takes the tooltip parent's position and scale, then moves under the
        // grandparent with its local values kept, so it is no longer a child of the tooltip area.
        snapshot.transform.localScale = toolTip.transform.parent.localScale; // Match the parent's scale
        snapshot.transform.SetParent(toolTip.transform.parent.transform.parent, false); // Set parent and keep local transformations

        CopyTooltipData(snapshot); // Copy the tooltip content
    }

    private void CopyTooltipData(GameObject snapshot)
    {
        // Get the snapshot component that contains references to the Image and Text UI elements on the snapshot prefab
        ToolTipReferenceSnapShot snapshotData = snapshot.GetComponent<ToolTipReferenceSnapShot>();

        // Copy the icon
        if (icon.color == new Color(255, 255, 255, 255)) // Check if the icon is visible
        {
            // The sprite is copied only when the icon color exactly matches the visible value the
            // builders set. Enemy tooltips use alpha 0, so their snapshot icon is disabled.
            snapshotData.icon.sprite = icon.sprite; // Copy the sprite from the original icon
        }
        else
        {
            snapshotData.icon.enabled = false; // Hide the icon if it's not visible
        }

        // Copy the text details
        Text[] snapshotTexts = snapshotData.infoTextSpaces;
        // Copies only as many slots as both arrays have. Blank source slots are deactivated in the
        // snapshot so they take no room.
        for (int j = 0; j < snapshotTexts.Length && j < infoTextArray.Length; j++)
        {
            // Check if the tooltip text element is empty
            if (infoTextArray[j].text == "")
            {
                snapshotTexts[j].gameObject.SetActive(false); // Hide this text element in the snapshot
            }

            // Copy the text from the original tooltip to the snapshot
            snapshotTexts[j].text = infoTextArray[j].text;
        }
    }
    #endregion


}
