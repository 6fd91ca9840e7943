/*
 * Handles mouse and Tab targeting for the locally owned player and shows the chosen character's
 * vitals. TargetSelection turns a mouse ray or a cycle through nearby enemies into a
 * CharacterStatsBaseClass and keeps it in selectedTarget. It sends the target's ID to the server
 * by RPC and drives one of three vitals panels plus the effect manager, and it drops dead enemies
 * and NPCs each frame. Each TargetVitals class holds the character it was handed and eases a
 * health bar toward that character's current fraction every frame. The remaining classes start
 * networking from two buttons and show tooltips for 3D objects when nothing blocks the camera's
 * view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Unity.Netcode;
using System.Collections.Generic;

/// <summary>
/// Runs on every networked player, but only the owner's instance reads input and drives UI. The
/// server's instance holds only the target resolved through the two RPCs.
/// </summary>
public class TargetSelection : NetworkBehaviour
{
    public LayerMask selectionLayers;
    public LayerMask enemyLayer;
    public LayerMask obstacleLayer;
    /// <summary>
    /// Current target, where null means nothing is selected. On the owner it drives the UI; on the
    /// server it is set only by SetTargetServerRpc and DeselectTargetServerRpc.
    /// </summary>
    private CharacterStatsBaseClass selectedTarget;
    private TargetEffectManager effectManager;
    private TargetVitalsEnemy targetEnemyVitals;
    private TargetVitalsNPC targetVitalsNPC;
    private TargetVitalsPlayer targetVitalsPlayer;
    private Player player;
    /// <summary>
    /// Collider of the target last picked by Tab; its index in potentialTargets decides which
    /// target comes next.
    /// </summary>
    private Collider lastCollider;
    private InputManager inputManager;
    /// <summary>
    /// Reach in world units for both the click raycast and the Tab search radius.
    /// </summary>
    private float maxSelectionDistance = 150f;
    /// <summary>
    /// Tab candidate list, built lazily when empty and cleared after every click so the next Tab
    /// rebuilds it.
    /// </summary>
    private List<Collider> potentialTargets = new List<Collider>();
    public PlayerMovement playerMovement;



    /// <summary>
    /// Panels and the effect manager are searched including inactive children, since the vitals
    /// panels begin hidden.
    /// </summary>
    void Start()
    {
        player = GetComponent<Player>();
        playerMovement = GetComponentInChildren<PlayerMovement>();
        targetEnemyVitals = GetComponentInChildren<TargetVitalsEnemy>(true);
        targetVitalsNPC = GetComponentInChildren<TargetVitalsNPC>(true);
        targetVitalsPlayer = GetComponentInChildren<TargetVitalsPlayer>(true);
        effectManager = GetComponentInChildren<TargetEffectManager>(true);
        inputManager = GetComponent<InputManager>();
    }

    /// <summary>
    /// Any client may call this, not just the owner. The guards stop the call when there is no
    /// NetworkManager or it is not listening, and the target is resolved from the ID on the server
    /// side.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void SetTargetServerRpc(int id)
    {
        if (NetworkManager == null)
        {
            return;
        }

        if (!NetworkManager.IsListening)
        {
            return;
        }

        if (IsServer || IsHost)
        {
            selectedTarget = Utility.FindCharacterStatsBaseClassByID(id);

        }
    }

    [ServerRpc(RequireOwnership = false)]
    public void DeselectTargetServerRpc()
    {
        if (NetworkManager == null)
        {
            return;
        }

        if (!NetworkManager.IsListening)
        {
            return;
        }

        if (IsServer || IsHost)
        {
            selectedTarget = null;
        }
    }

    /// <summary>
    /// Sets the field directly, without the RPC or any UI update.
    /// </summary>
    public void SetSelectedTarget(CharacterStatsBaseClass target)
    {
        selectedTarget = target;
    }

    public CharacterStatsBaseClass GetSelectedObject()
    {
        return selectedTarget;
    }

    void Update()
    {
        // Only the owning client reads input, so other players' copies of this component never
        // change their targets here.
        if (!IsOwner) return;
        // M is ignored while an input field has focus, so typing does not trigger NPC interaction.
        if (selectedTarget != null && Input.GetKeyDown(KeyCode.M) && !inputManager.inputFieldSelected) Interact();
        if (Input.GetMouseButtonDown(0)) // Überprüfe Linksklick
        {
            PerformSelection();
        }

        if (Input.GetKeyDown(KeyCode.Tab))
        {
            SelectNextTarget();
        }

        if (selectedTarget != null)
        {
            // While the pointer is over any UI element, the current target is sent to the server
            // again and its panel re-shown, every frame.
            if (IsUIElementClicked())
            {
                SelectTarget(selectedTarget);
            }
        }

        // Drops a target whose health has reached zero or below, hiding its panel and clearing
        // effects. This covers only enemies and NPCs; players are never deselected here.
        if (selectedTarget != null)
        {
            if (IsEnemy(selectedTarget))
            {
                // The Enemy component is looked up on the target's parents, while NPC below is
                // looked up on the target itself.
                var enemystats = selectedTarget.GetComponentInParent<Enemy>();
                if (enemystats.currentHealth.Value <= 0)
                {
                    DeselectTarget();
                    effectManager.ClearEffects();
                }

            }
            else if (IsNPC(selectedTarget))
            {
                var npcstats = selectedTarget.GetComponent<NPC>();
                if (npcstats.currentHealth.Value <= 0)
                {
                    DeselectTarget();
                    effectManager.ClearEffects();
                }

            }
        }
        // Runs every frame so the panel stays shown and bound even if something else hid it.
        UpdateUI();
    }
    private bool IsUIElementClicked()
    {
        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>
    /// Clicks over UI are ignored so pressing buttons does not change or drop the target.
    /// </summary>
    private void PerformSelection()
    {
        if (IsUIElementClicked())
        {
            return;
        }
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        // A hit that is not an enemy, NPC or player leaves the current selection as it is; only a
        // complete miss deselects.
        if (Physics.Raycast(ray, out hit, maxSelectionDistance, selectionLayers))
        {
            CharacterStatsBaseClass newTarget = GetStatsFromGameObject(hit.collider.gameObject);
            if (IsEnemy(newTarget) || IsNPC(newTarget) || IsPlayer(newTarget))
            {
                // A second ray along the same line, stopped at the hit distance, looks for
                // obstacleLayer geometry in front of the target. Example: a target hit at 40 units
                // with a wall at 25 units is blocked, while a wall at 60 units is not.
                if (!Physics.Raycast(new Ray(ray.origin, hit.point - ray.origin), out var obstacleHit, hit.distance, obstacleLayer))
                {
                    // The old target is deselected first, so its panel is hidden and the server is
                    // told before the new ID is sent.
                    DeselectTarget();
                    selectedTarget = newTarget;
                    SelectTarget(newTarget);
                    effectManager.UpdateEffects(selectedTarget.BaseClassID);
                    UpdateUI();
                }
            }
        }
        else
        {
            if (IsUIElementClicked())
            {
                return;
            }
            DeselectTarget();
        }
        // Any click, hit or miss, resets the Tab list so the next Tab scans from the player's
        // current position.
        potentialTargets.Clear();
    }

    /// <summary>
    /// Re-binds and shows the panel for the current target; hiding happens only in DeselectTarget.
    /// </summary>
    private void UpdateUI()
    {
        if (selectedTarget != null)
        {
            if (IsEnemy(selectedTarget))
            {
                var enemystats = selectedTarget.GetComponentInParent<Enemy>();
                if (targetEnemyVitals != null && enemystats.currentHealth.Value > 0)
                {
                    targetEnemyVitals.ZeigeUIPanel();
                    targetEnemyVitals.SetSelectedEnemy(selectedTarget.GetComponentInParent<Enemy>());
                }
            }
            else if (IsNPC(selectedTarget))
            {
                var npcstats = selectedTarget.GetComponent<NPC>();
                if (targetVitalsNPC != null && npcstats.currentHealth.Value > 0)
                {
                    targetVitalsNPC.ZeigeUIPanel();
                    targetVitalsNPC.SetSelectedNPC(selectedTarget.GetComponent<NPC>());
                }
            }
            else if (IsPlayer(selectedTarget))
            {
                if (targetVitalsPlayer != null)
                {
                    Player player = selectedTarget.GetComponentInParent<Player>();
                    targetVitalsPlayer.ZeigeUIPanel();
                    targetVitalsPlayer.SetSelectedPlayer(player);
                }
            }
        }
    }

    /// <summary>
    /// Sends the ID to the server and, for a living enemy or NPC or for any player, shows the
    /// matching panel and refreshes effects. It does not assign selectedTarget; callers set that
    /// themselves.
    /// </summary>
    private void SelectTarget(CharacterStatsBaseClass target)
    {
        if (target == null)
        {
            return;
        }
        SetTargetServerRpc(target.BaseClassID);

        if (IsEnemy(target))
        {
            if (targetEnemyVitals != null && target.currentHealth.Value > 0)
            {
                targetEnemyVitals.ZeigeUIPanel();
                targetEnemyVitals.SetSelectedEnemy(target.GetComponent<Enemy>());
                effectManager.UpdateEffects(target.BaseClassID);
            }
        }

        else if (IsNPC(target))
        {
            if (targetVitalsNPC != null && target.currentHealth.Value > 0)
            {
                targetVitalsNPC.ZeigeUIPanel();
                targetVitalsNPC.SetSelectedNPC(target.GetComponent<NPC>());
                effectManager.UpdateEffects(target.BaseClassID);
            }
        }
        else if (IsPlayer(target))
        {
            if (targetVitalsPlayer != null)
            {
                targetVitalsPlayer.ZeigeUIPanel();
                targetVitalsPlayer.SetSelectedPlayer(target.GetComponent<Player>());
                effectManager.UpdateEffects(target.BaseClassID);
            }
        }
    }

    /// <summary>
    /// Does nothing when no target is set, so a second call sends no further RPC. Effects are
    /// cleared inside each panel check, so they stay when the matching panel reference is missing.
    /// </summary>
    public void DeselectTarget()
    {
        if (selectedTarget != null)
        {
            if (IsEnemy(selectedTarget))
            {
                if (targetEnemyVitals != null)
                {
                    effectManager.ClearEffects();
                    targetEnemyVitals.SetSelectedEnemy(null);
                    targetEnemyVitals.VerbergeUIPanel();
                }
            }
            else if (IsNPC(selectedTarget))
            {
                if (targetVitalsNPC != null)
                {
                    effectManager.ClearEffects();
                    targetVitalsNPC.SetSelectedNPC(null); // NPC entfernen
                    targetVitalsNPC.VerbergeUIPanel();
                }
            }
            else if (IsPlayer(selectedTarget))
            {
                if (targetVitalsPlayer != null)
                {
                    effectManager.ClearEffects();
                    targetVitalsPlayer.SetSelectedPlayer(null);
                    targetVitalsPlayer.VerbergeUIPanel();
                }
            }
            // The local field is cleared before the RPC so the server-side copy follows it.
            selectedTarget = null;
            DeselectTargetServerRpc();
        }
    }

    /// <summary>
    /// Resolves a hit collider to character stats by climbing to the nearest NetworkObject above it
    /// and then searching that object's children. Example: a collider on a child of an enemy
    /// resolves to the enemy's stats. Objects outside any NetworkObject give null.
    /// </summary>
    public CharacterStatsBaseClass GetStatsFromGameObject(GameObject gameObject)
    {
        if (gameObject == null)
            return null;

        if (gameObject.GetComponentInParent<NetworkObject>() == null)
            return null;

        return gameObject.GetComponentInParent<NetworkObject>().GetComponentInChildren<CharacterStatsBaseClass>();
    }

    /// <summary>
    /// Cycles through enemies within maxSelectionDistance of the player's movement transform.
    /// Out-of-range entries are removed first, and an empty list is rebuilt from an OverlapSphere
    /// on all layers, keeping only colliders that resolve to an enemy. Enemies that come into range
    /// later are added only once the list empties or a click clears it.
    /// </summary>
    private void SelectNextTarget()
    {
        // Entferne alle Ziele außerhalb der Reichweite
        potentialTargets.RemoveAll(collider =>
            Vector3.Distance(playerMovement.transform.position, collider.transform.position) > maxSelectionDistance);

        // Überprüfen, ob es potenzielle Ziele gibt
        if (potentialTargets.Count == 0)
        {
            // Finde alle Feinde im Umkreis, falls potentialTargets leer ist
            Collider[] nearbyTargets = Physics.OverlapSphere(playerMovement.transform.position, maxSelectionDistance);

            // The order of the OverlapSphere results becomes the Tab cycle order.
            foreach (var col in nearbyTargets)
            {
                if (IsEnemy(GetStatsFromGameObject(col.gameObject)))
                {
                    potentialTargets.Add(col);
                }
            }

            // Wenn immer noch keine Ziele vorhanden sind, beende die Methode
            if (potentialTargets.Count == 0)
            {
                // With no enemies in range the current target stays as it is.
                return;
            }
            lastCollider = potentialTargets[0];
            DeselectTarget();

            // Setze das erste Ziel als ausgewähltes Ziel
            selectedTarget = GetStatsFromGameObject(lastCollider.gameObject);
            SelectTarget(GetStatsFromGameObject(lastCollider.gameObject));

            // Aktualisiere Effekte und UI
            effectManager.UpdateEffects(selectedTarget.BaseClassID);
            UpdateUI();
        }
        else if (!potentialTargets.Contains(lastCollider))
        {
            // The remembered collider is no longer in the list because it was pruned or the list
            // was rebuilt, so the cycle restarts at the first entry.
            lastCollider = potentialTargets[0];
            DeselectTarget();

            // Wähle das nächste Ziel
            selectedTarget = GetStatsFromGameObject(lastCollider.gameObject);
            SelectTarget(GetStatsFromGameObject(lastCollider.gameObject));

            // Aktualisiere Effekte und UI
            effectManager.UpdateEffects(selectedTarget.BaseClassID);
            UpdateUI();
        }
        else
        {
            // Finde den aktuellen Index des ausgewählten Ziels
            int currentIndex = potentialTargets.IndexOf(lastCollider);

            // Berechne den nächsten Index
            int nextIndex = (currentIndex + 1) % potentialTargets.Count;

            // Wraps around: with 3 candidates and lastCollider at index 2, (2 + 1) % 3 gives 0,
            // the first entry.
            lastCollider = potentialTargets[nextIndex];
            DeselectTarget();

            selectedTarget = GetStatsFromGameObject(lastCollider.gameObject);
            SelectTarget(GetStatsFromGameObject(lastCollider.gameObject));
            effectManager.UpdateEffects(selectedTarget.BaseClassID);

            // Wähle das nächste Ziel
            SelectTarget(GetStatsFromGameObject(lastCollider.gameObject));
            UpdateUI();

        }
    }



    /// <summary>
    /// Null-safe, so callers can pass GetStatsFromGameObject results unchecked; IsNPC and IsPlayer
    /// follow the same rule.
    /// </summary>
    private bool IsEnemy(CharacterStatsBaseClass target)
    {
        if (target == null)
            return false;
        return target.CharacterType == CharacterType.Enemy;
    }

    private bool IsNPC(CharacterStatsBaseClass target)
    {
        if (target == null)
            return false;
        return target.CharacterType == CharacterType.NPC;
    }

    private bool IsPlayer(CharacterStatsBaseClass target)
    {
        if (target == null)
            return false;
        return target.CharacterType == CharacterType.Player;
    }

    /// <summary>
    /// Acts only on an NPC target within 5 units and hands off to the component that matches its
    /// npcType. A PickUpItem target is deselected after the interaction; the other types stay
    /// selected.
    /// </summary>
    public void Interact()
    {
        if (!IsNPC(selectedTarget)) return;

        // Distance is measured from the PlayerMovement child rather than from this object's
        // transform.
        PlayerMovement playerMovement = GetComponentInChildren<PlayerMovement>();
        float distance = Vector3.Distance(selectedTarget.transform.position, playerMovement.transform.position);
        if (distance > 5f) return;

        if (selectedTarget.GetComponent<NPC>().npcType == NPCType.Trader)
        {
            selectedTarget.GetComponent<TraderTrade>().Interact(GetComponent<Player>());
        }
        else if (selectedTarget.GetComponent<NPC>().npcType == NPCType.SellBuy)
        {
            selectedTarget.GetComponent<TraderBuy>().Interact(GetComponent<Player>());
        }
        else if (selectedTarget.GetComponent<NPC>().npcType == NPCType.QuestNPC)
        {
            selectedTarget.GetComponent<QuestPoint>().Interact(playerMovement);
        }
        else if (selectedTarget.GetComponent<NPC>().npcType == NPCType.PickUpItem)
        {
            selectedTarget.GetComponent<PickUpItem>().Interact(player.GetComponent<CharacterStatsBaseClass>());
            DeselectTarget();
        }
    }
}




/// <summary>
/// Vitals panel for an enemy target. TargetSelection shows, hides and binds it, and Update
/// refreshes the bar and texts whenever an enemy is bound.
/// </summary>
public class TargetVitalsEnemy : MonoBehaviour
{
    public float chipSpeed = 2f;
    public Image frontHealthBar;
    public Image backHealthBar;
    public float lerpTimer = 2f;
    [SerializeField] private Text valueText;
    [SerializeField] private Text nameText;
    [SerializeField] private Text levelText;

    [SerializeField] public GameObject uiPanel;

    private Enemy selectedEnemy;

    /// <summary>
    /// Hidden at start; TargetSelection shows it once a target is chosen.
    /// </summary>
    private void Start()
    {
        if (uiPanel != null)
        {
            VerbergeUIPanel();
        }
    }

    private void Update()
    {
        TargetUpdateHealthUI();
    }

    public void ZeigeUIPanel()
    {
        uiPanel.SetActive(true);
    }

    public void VerbergeUIPanel()
    {
        uiPanel.SetActive(false);
    }

    public void SetSelectedEnemy(Enemy enemy)
    {
        selectedEnemy = enemy;
    }

    public void TargetUpdateHealthUI()
    {
        if (selectedEnemy != null)
        {
            // Fraction of health left, for example 30 of 120 gives 0.25.
            float hFraction = selectedEnemy.currentHealth.Value / selectedEnemy.maxHealth.Value;
            // Differences within 0.01 are left alone, so the bar stops easing once it is close to
            // the target value.
            if (Mathf.Abs(frontHealthBar.fillAmount - hFraction) > 0.01f)
            {
                LerpHealthBar(hFraction);
            }

            frontHealthBar.color = Color.red;

            valueText.text = $"{selectedEnemy.currentHealth.Value}/{selectedEnemy.maxHealth.Value}";
            // A null TargetName shows as empty text.
            nameText.text = selectedEnemy.statsSO.TargetName ?? "";
            levelText.text = $"{selectedEnemy.statsSO.EnemyLevel}";
        }
    }

    private void LerpHealthBar(float targetFraction)
    {
        float fillF = frontHealthBar.fillAmount;
        if (fillF != targetFraction)
        {
            LerpBarValue(fillF, targetFraction);
        }
    }

    /// <summary>
    /// Moves the fill a share of the remaining gap each frame: chipSpeed 2 at 0.016 s per frame
    /// gives 0.032, so a fill of 1.0 heading for 0.5 becomes 0.984. The share is clamped to 1 so a
    /// long frame cannot overshoot.
    /// </summary>
    void LerpBarValue(float startValue, float targetValue)
    {
        float lerpSpeed = Mathf.Clamp01(chipSpeed * Time.deltaTime);
        frontHealthBar.fillAmount = Mathf.Lerp(startValue, targetValue, lerpSpeed);
    }
}

/// <summary>
/// Same bar logic as the enemy panel but bound to an NPC, drawn green, with name and level taken
/// from the NPC.
/// </summary>
public class TargetVitalsNPC : MonoBehaviour
{
    public Image frontHealthBar;
    public Image backHealthBar;
    public float chipSpeed = 2f;
    public float lerpTimer = 2f;
    [SerializeField] private Text valueText;
    [SerializeField] private Text nameText;
    [SerializeField] private Text levelText;
    [SerializeField] public GameObject uiPanel;
    private NPC selectedNPC;

    private void Start()
    {
        if (uiPanel != null)
        {
            VerbergeUIPanel();
        }
    }

    private void Update()
    {
        TargetUpdateHealthUI();
    }

    public void ZeigeUIPanel()
    {
        uiPanel.SetActive(true);
    }

    public void VerbergeUIPanel()
    {
        uiPanel.SetActive(false);
    }

    public void SetSelectedNPC(NPC npc)
    {
        selectedNPC = npc;
    }

    public void TargetUpdateHealthUI()
    {
        if (selectedNPC != null)
        {
            float hFraction = selectedNPC.currentHealth.Value / selectedNPC.maxHealth.Value;
            if (Mathf.Abs(frontHealthBar.fillAmount - hFraction) > 0.01f)
            {
                LerpHealthBar(hFraction);
            }

            frontHealthBar.color = Color.green;

            valueText.text = $"{selectedNPC.currentHealth.Value}/{selectedNPC.maxHealth.Value}";
            nameText.text = selectedNPC.characterName ?? "";
            levelText.text = $"{selectedNPC.GetLevel()}";
        }
    }

    private void LerpHealthBar(float targetFraction)
    {
        float fillF = frontHealthBar.fillAmount;
        if (fillF != targetFraction)
        {
            LerpBarValue(fillF, targetFraction);
        }
    }

    void LerpBarValue(float startValue, float targetValue)
    {
        float lerpSpeed = Mathf.Clamp01(chipSpeed * Time.deltaTime);
        frontHealthBar.fillAmount = Mathf.Lerp(startValue, targetValue, lerpSpeed);
    }
}

/// <summary>
/// Same bar logic for a player target, with health read from the target's PlayerStats and level
/// from its PlayerLevel.
/// </summary>
public class TargetVitalsPlayer : MonoBehaviour
{

    public Image frontHealthBar;
    public Image backHealthBar;
    public float chipSpeed = 2f;
    public float lerpTimer = 2f;
    [SerializeField] private Text valueText;
    [SerializeField] private Text nameText;
    [SerializeField] private Text levelText;

    [SerializeField] public GameObject uiPanel;

    private Player selectedPlayer;

    private void Start()
    {
        if (uiPanel != null)
        {
            VerbergeUIPanel();
        }
    }

    private void Update()
    {
        TargetUpdateHealthUI();
    }

    public void ZeigeUIPanel()
    {
        uiPanel.SetActive(true);
    }

    public void VerbergeUIPanel()
    {
        uiPanel.SetActive(false);
    }

    public void SetSelectedPlayer(Player player)
    {
        selectedPlayer = player;
    }

    public void TargetUpdateHealthUI()
    {
        if (selectedPlayer != null)
        {
            float hFraction = selectedPlayer.GetComponent<PlayerStats>().GetCurrentHp() /
                                 selectedPlayer.GetComponent<PlayerStats>().GetMaxHP();
            if (Mathf.Abs(frontHealthBar.fillAmount - hFraction) > 0.01f)
            {
                LerpHealthBar(hFraction);
            }

            frontHealthBar.color = Color.green;

            valueText.text = $"{selectedPlayer.GetComponent<PlayerStats>().GetCurrentHp()}/{selectedPlayer.GetComponent<PlayerStats>().GetMaxHP()}";
            // The name comes from the Player's characterStatsBaseClass and shows as empty text
            // when null.
            nameText.text = selectedPlayer.GetComponent<Player>().characterStatsBaseClass.characterName ?? "";
            levelText.text = $"{selectedPlayer.GetComponent<PlayerLevel>().GetCurrentLevel()}";
        }
    }

    private void LerpHealthBar(float targetFraction)
    {
        float fillF = frontHealthBar.fillAmount;
        if (fillF != targetFraction)
        {
            LerpBarValue(fillF, targetFraction);
        }
    }

    void LerpBarValue(float startValue, float targetValue)
    {
        float lerpSpeed = Mathf.Clamp01(chipSpeed * Time.deltaTime);
        frontHealthBar.fillAmount = Mathf.Lerp(startValue, targetValue, lerpSpeed);
    }
}





/// <summary>
/// Start screen with two buttons: one starts a server, the other a client, and the screen then
/// hides itself.
/// </summary>
public class TestingNetcodeUI : MonoBehaviour
{
    [SerializeField] private Button startHostButton;
    [SerializeField] private Button startClientButton;

    private void Awake()
    {
        startHostButton.onClick.AddListener(() =>
        {
            // StartServer runs a server without a local player.
            NetworkManager.Singleton.StartServer();
            hide();
        });

        startClientButton.onClick.AddListener(() =>
        {
            NetworkManager.Singleton.StartClient();
            hide();
        });
    }

    private void hide()
    {
        // Deactivating the whole object hides both buttons, so neither can be pressed again while
        // it stays hidden.
        gameObject.SetActive(false);
    }
}

/// <summary>
/// Shows a tooltip while the pointer is over this 3D object, unless obstacleLayerMask geometry lies
/// between the main camera and the object.
/// </summary>
public class Tooltip3DHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public ToolTipManagerUIBuilder tooltipManager;
    public LayerMask obstacleLayerMask;


    public void Start()
    {
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        // The tooltip manager is looked up on each enter from GroupingManager's
        // playerOnThisClient, so the local player's UI is used; exit reuses whatever was stored
        // here.
        tooltipManager = FindObjectOfType<GroupingManager>().playerOnThisClient.GetComponentInChildren<ToolTipManagerUIBuilder>();
        if (!IsObstacleBetween()) tooltipManager.ShowToolTipForObject(gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Stops building even when enter showed nothing because of an obstacle.
        tooltipManager.StopToolTipBuilding();
    }

    private bool IsObstacleBetween()
    {
        RaycastHit hit;
        // Linecast from the camera to this object's pivot; any hit on the mask counts as blocked.
        if (Physics.Linecast(Camera.main.transform.position, transform.position, out hit, obstacleLayerMask))
        {
            return true;
        }
        return false;
    }
}
