/*
 * Static text store for the spec selection panels, keyed by player class and spec. GetSpecText
 * picks a nested class for the player class, and that class's own GetSpecText returns its Blue,
 * Green or Red entry. Any class or spec without an entry yields null, which TraitPointSpecScript
 * treats as leaving that panel unchanged. Each entry is a static readonly object created once, and
 * the same instance is returned on every call, so changing a returned object's fields changes it
 * for all later callers.
 */
using UnityEngine;
public static class TraitTextDatabase
{
    /// <summary>
    /// Holds one panel's three strings, which go into the matching Name, Description and Effect
    /// Text fields.
    /// </summary>
    public class SpecText
    {
        public string Name;
        public string Description;
        public string Effect;
    }


    public static SpecText GetSpecText(PlayerClass playerClass, Spec specColor)
    {
        // Only Fighter and Swordmaster have entries; any other class returns null before the spec
        // is looked at.
        return playerClass switch
        {
            PlayerClass.Fighter => Fighter.GetSpecText(specColor),
            PlayerClass.Swordmaster => Swordmaster.GetSpecText(specColor),
            _ => null,
        };
    }


    public static class Fighter
    {
        public static PlayerClass playerClass = PlayerClass.Fighter;

        /// <summary>
        /// Each Effect line wraps one modifier between an EffectColors color marker and
        /// EffectColors.endColor. The numbers mirror what SpecIntoBlue applies to a Fighter, such
        /// as +30% crit chance for 0.3f.
        /// </summary>
        private static readonly SpecText Blue = new SpecText
        {
            Name = "The Steadfast Defender",
            Description = "\nEmpowers your defense, granting enhanced resilience in combat. " +
            "Invest points into this specialization to bolster your character's defensive prowess, " +
            "enabling them to withstand enemy assaults with increased endurance and fortitude.",

            Effect = "\n" + EffectColors.effectColor + "+1 Aggromultiplier" + EffectColors.endColor +
            "\n" + EffectColors.damageColor + "-20% Incoming Healing" + EffectColors.endColor +
            "\n" + EffectColors.effectColor + "+30% Crit Chance" + EffectColors.endColor +
            "\n" + EffectColors.damageColor + "-30% Outgoing Damage" + EffectColors.endColor +
            "\n" + EffectColors.effectColor + "+2s Defensive Buff Duration" + EffectColors.endColor
        };
        /// <summary>
        /// Every Green line uses healColor, and its x1.1 Healing corresponds to the 1.10f Heal
        /// buff.
        /// </summary>
        private static readonly SpecText Green = new SpecText
        {
            Name = "The Healing Blade",
            Description = "\nFortifies your healing prowess, granting increased vitality on the battlefield. " +
            "Invest in this specialization to augment your character's mending abilities, empowering them to " +
            "sustain allies with greater rejuvenation and resilience against enemy assaults.",

            Effect = "\n" + EffectColors.healColor + "x1.1 Healing" + EffectColors.endColor +
            "\n" + EffectColors.healColor + "-0.3 Aggromultiplier" + EffectColors.endColor +
            "\n" + EffectColors.healColor + "+2s Healing Buff Duration" + EffectColors.endColor
        };
        private static readonly SpecText Red = new SpecText
        {
            Name = "The Berserker",
            Description = "\nEmbrace the raw power of the Berserker, a relentless warrior who sacrifices defense to unleash immense damage on enemies. The Berserker trait tree is packed with skills to maximize your offensive potential, even at the cost of your own safety.",
            Effect = "\n" + EffectColors.effectColor + "x1.1 Outgoing Damage" + EffectColors.endColor +
            "\n" + EffectColors.damageColor + "-40% Incoming Healing" + EffectColors.endColor +
            "\n" + EffectColors.effectColor + "+2s Offensive Buff Duration" +EffectColors.endColor
        };

        public static SpecText GetSpecText(Spec specColor)
        {
            // Maps each spec color to its fixed entry; Spec.None and any other value return null.
            return specColor switch
            {
                Spec.Blue => Blue,
                Spec.Green => Green,
                Spec.Red => Red,
                _ => null,
            };
        }
    }
    public static class Swordmaster
    {
        public static PlayerClass playerClass = PlayerClass.Swordmaster;

        /// <summary>
        /// Unlike the Fighter texts, this Effect embeds a rich-text color tag directly instead of
        /// using EffectColors.
        /// </summary>
        private static readonly SpecText Blue = new SpecText
        {
            Name = "The Sword of Light",
            Description = "A healing spec, the Swordmaster becomes a battle healer, healing his allies and applying benefits to keep them in the fight for longer.",
            Effect = "\n <color=#00FF00>" +
            "-90% Outgoing Damage\n" +
            "x1.15 Heal\n" +
            "Guided by light – On every heal: +25% chance to apply the “Guided by light” buff to the group, this cannot stack.\n" +
            "Skills will adapt to the role of this spec.</color>\n"
        };
        private static readonly SpecText Red = new SpecText
        {
            Name = "The Frontliner",
            Description = "A pure damage spec, the frontliner deals great damage while weakening the enemy’s defenses.",
            Effect = "+15% outgoing damage\n+5% critical chance\n+10% critical multiplier\n+10% Incoming Damage\n-3 Seconds Guard and Response cooldown\nSkills will adapt to the role of this spec."
        };

        /// <summary>
        /// Swordmaster has no Green entry, so Spec.Green returns null here, as None does.
        /// </summary>
        public static SpecText GetSpecText(Spec specColor)
        {
            return specColor switch
            {
                Spec.Blue => Blue,
                Spec.Red => Red,
                _ => null,
            };
        }
    }
}
