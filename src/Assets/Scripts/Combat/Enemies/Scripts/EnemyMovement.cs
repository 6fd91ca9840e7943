/*
 * Moves an enemy toward its target on the server with a NavMeshAgent. FixedUpdate picks up the
 * first eligible player within the stats asset's pull distance and adds it to the aggro table. It
 * chases only once the combat component reports a target, and clears the path while enemyState is
 * Attacking. Speed is recomputed every tick from the rooted flag and the base and added speed.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;

public class EnemyMovement : CharacterMovement
{
    private GameObject target;
    private Animator animator;
    private Enemy enemy;



    /// <summary>
    /// Written only by the server: EnemyCombat sets Attacking and Idle, and this class sets Moving.
    /// </summary>
    public NetworkVariable<EnemyState> enemyState = new NetworkVariable<EnemyState>(EnemyState.Idle, NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission.Server);

    public bool isRooted;


    public NavMeshAgent meshAgent;
    public EnemyCombat enemyCombat;


    public void SetTarget(GameObject newTarget)
    {
        target = newTarget;
    }


    // Start is called before the first frame update
    void Start()
    {

        meshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponentInChildren<Animator>();
        enemy = GetComponentInChildren<Enemy>();
        enemyCombat = GetComponentInChildren<EnemyCombat>();

        meshAgent.enabled = true;



    }

    public void FixedUpdate()
    {
        if (!IsServer)
        {
            return;
        }

        // No new player is searched for while the enemy is resetting.
        if (target == null && !enemy.isResetting)
        {
            target = CheckForPlayerInRange();
        }

        if (enemyState.Value == EnemyState.Attacking)
        {
            meshAgent.ResetPath();
        }

        if (target != null && !isRooted && enemyState.Value != EnemyState.Attacking)
        {

            // Adds the target with zero aggro points only if it is missing and still has HP, so
            // existing aggro is not overwritten.
            if (!enemy.AggroComponent.aggroPoints.ContainsKey(target.GetComponentInParent<CharacterStatsBaseClass>()) && target.GetComponentInParent<CharacterStatsBaseClass>().GetCurrentHp() > 0)
            {
                enemy.AggroComponent.aggroPoints.Add(target.GetComponentInParent<CharacterStatsBaseClass>(), 0);
            }

            if (enemyCombat.GetTarget() != null)
                RunToTarget(target.transform.position);
        }

        else if (meshAgent.hasPath == false || isRooted)
        {
            animator.SetBool("Running", false);
        }
        UpdateSpeed();
    }
    /// <summary>
    /// Distance and destination both come from the stored target's transform. Between
    /// stoppingDistance and one unit beyond it the agent still gets a destination but the running
    /// animation is off: with a stopping distance of 2, a distance of 2.5 sets the path with
    /// Running false.
    /// </summary>
    public void RunToTarget(Vector3 targetPosition)
    {
        var distance = Vector3.Distance(this.transform.position, target.transform.position);
        if (distance > meshAgent.stoppingDistance)
        {
            meshAgent.SetDestination(target.transform.position);
            if (enemyState.Value != EnemyState.Attacking)
            {
                enemyState.Value = EnemyState.Moving;
            }

            animator.SetBool("Running", true);

            if (distance < meshAgent.stoppingDistance + 1)
            {
                animator.SetBool("Running", false);
                return;
            }
        }
        else
        {
            meshAgent.ResetPath();
            animator.SetBool("Running", false);
        }


    }

    public void UpdateSpeed()
    {
        if (isRooted)
        {
            meshAgent.speed = 0;
        }
        else
        {
            meshAgent.speed = baseSpeed.Value + addSpeed.Value;
        }
    }

    public GameObject GetTarget()
    {
        return target;
    }


    /// <summary>
    /// Returns the first collider, in Physics.OverlapSphere order and so not necessarily the
    /// nearest, whose owner is a Player with at least 1 HP that is neither dead nor invincible. It
    /// hands back that player's PlayerMovement object, which RunToTarget then follows.
    /// </summary>
    public GameObject CheckForPlayerInRange()
    {
        if (enemy.statsSO == null)
        {
            return null;
        }

        Collider[] objectsInRange = Physics.OverlapSphere(this.transform.position, enemy.statsSO.PullDistance);

        foreach (Collider player in objectsInRange)
        {
            if (player.GetComponentInParent<Player>() && player.GetComponentInParent<CharacterStatsBaseClass>().GetCurrentHp() >= 1 && player.GetComponentInParent<CharacterStatsBaseClass>().GetIsDeadBool() == false && player.GetComponentInParent<CharacterStatsBaseClass>().GetInvincableBool() == false)
            {
                return player.GetComponentInParent<Player>().GetComponentInChildren<PlayerMovement>().gameObject;
            }
        }
        return null;
    }
}
