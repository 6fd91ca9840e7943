/*
 * Keeps a player's health and status on the server. On spawn and start, the server marks the
 * character as a player, assigns an ID if none is set, starts health at 10% of max and sets time
 * since damage to 15 so regeneration begins at once. Each server Update counts time since damage
 * up to 15, then heals 3% of max health per timeBetweenHeals while out of combat, clears debuffs
 * once per calm period, expires temporary health and mirrors combat state to the animator. Damage
 * and heals raise healthChanged with the player's ID, and death clears debuffs and this player's
 * aggro on nearby enemies.
 */
using Unity.Netcode;
using UnityEngine;

[System.Serializable]
public class PlayerStats : CharacterStatsBaseClass
{
    [Header("Components")]
    private Player player;
    private PlayerMovement playerMovement;
    /// <summary>
    /// Latches after debuffs are cleared post-combat and is reset whenever inCombat is true, so the
    /// clearing runs once per calm period.
    /// </summary>
    private bool effectsCleared = false;

    [Header("Other Stats")]
    public NetworkVariable<float> Nullref = new NetworkVariable<float>(0.0f);

    public Player GetPlayer()
    {
        return player;
    }

    public PlayerMovement GetPlayerMovement()
    {
        return playerMovement;
    }

    #region Events
    public event HealthChanged healthChanged;
    public event HealReceived healReceived;
    #endregion

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();

        // An ID of 0 means unassigned, so an ID that is already set is kept.
        if (IsServer && baseClassID.Value == 0)
        {
            baseClassID.Value = GetNextUniqueID();

            //Sets the type to player
            characterType.Value = CharacterType.Player;
        }
    }

    public override void Start()
    {
        base.Start();

        InitializeComponents();

        SubscribeToEvents();

        if (IsServer)
        {
            InitializeServer();
        }
    }
    void SubscribeToEvents()
    {
        // Subscribes the empty NullRef(int) overload, so healReceived has a handler when
        // RestoreHealth invokes it directly.
        healReceived += NullRef;
    }
    private void InitializeComponents()
    {
        player = GetComponent<Player>();
        playerMovement = GetComponentInChildren<PlayerMovement>();
        animator = GetComponentInChildren<Animator>();
    }

    private void InitializeServer()
    {
        //Sets the type to player
        characterType.Value = CharacterType.Player;
        inCombat.Value = false;

        //Sets the startup hp to 10%
        SetHealth((int)(0.1f * GetMaxHP()));

        //Sets the time since last damge high, so it immediately starts to regain health
        SetTimeSinceLastDamage(15);
    }

    public override void Update()
    {
        base.Update();

        if (IsServer)
        {
            HandleDeathAndHealing();
            UpdateEffectsAndStatus();
        }
    }

    public override void TakeDamage(float damage, CharacterStatsBaseClass source)
    {
        base.TakeDamage(damage, source);
        healthChanged?.Invoke(BaseClassID);
    }

    public override void RestoreHealth(float healAmount, CharacterStatsBaseClass source)
    {
        base.RestoreHealth(healAmount, source);
        healthChanged?.Invoke(BaseClassID);
        healReceived(BaseClassID);
    }

    private void HandleDeathAndHealing()
    {
        // If health is greater than 0
        if (currentHealth.Value > 0)
        {
            SetDeadBool(false);

            //If time since last damage is short, dont allow to heal
            if (timeSinceLastDamage.Value < 15)
            {
                // Returns early so no healing happens until 15 seconds have passed since the last
                // damage.
                AddTimeSinceLastDamage(Time.deltaTime);
                return;
            }

            HandleOutOfCombatHealing();
        }
    }

    private void HandleOutOfCombatHealing()
    {
        // Healing is skipped at full health and during combat, and the heal timer only advances
        // then.
        if (!inCombat.Value && currentHealth.Value != maxHealth.Value)
        {
            if (timeSinceLastHeal.Value >= timeBetweenHeals.Value)
            {
                // Example: a max health of 250 heals 7.5, which rounds to 8.
                RestoreHealth((int)Mathf.Round(maxHealth.Value * 0.03f), this);
                SetTimeSinceLastHeal(0);
                return;
            }
            AddTimeSinceLastHeal(Time.deltaTime);
        }
    }

    public override void Died()
    {
        base.Died();
        ClearBadEffects();
        ClearAggroOnEnemies();
    }

    //Clears all bad effects the player has
    public void ClearBadEffects()
    {
        foreach (EffectScript effect in GetComponentsInChildren<EffectScript>())
        {
            if (effect.defaultEffectData.Debuff)
            {
                effect.RemoveEffect();
            }
        }
    }

    //Clears all aggro the player has
    public void ClearAggroOnEnemies()
    {
        //Gets all colliders in physics overlap sphere
        foreach (Collider col in Physics.OverlapSphere(playerMovement.transform.position, 200f))
        {
            // Enemies outside the 200-unit sphere around the movement transform keep their aggro
            // on this player.
            Enemy enemy = col.GetComponent<Enemy>();
            if (enemy != null)
            {
                enemy.AggroComponent.ClearAggro(this);
            }
        }
    }

    //Methods to run every update
    void UpdateEffectsAndStatus()
    {
        if (timeSinceLastDamage.Value >= 15 && !effectsCleared && !inCombat.Value)
        {
            ClearBadEffects();

            effectsCleared = true;
        }

        if (timeSinceLastTemporaryHealth.Value < temporaryHealthDuration.Value)
        {
            AddTimeSinceLastTemporaryHealth(Time.deltaTime);
        }
        else
        {
            // Once the duration has elapsed, temporary health is zeroed on every update until the
            // timer is reset elsewhere.
            temporaryHealth.Value = 0;
        }

        if (inCombat.Value)
        {
            animator.SetBool("InCombat", true);
            effectsCleared = false;
            return;
        }
        animator.SetBool("InCombat", false);
    }

    public float NullRef()
    {
        return Nullref.Value;
    }
    /// <summary>
    /// This overload matches the healReceived event signature and does nothing.
    /// </summary>
    public void NullRef(int id) { }
}
