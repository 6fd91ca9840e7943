/*
 * Drives the enemy's Animator from its state on the server. InCombat mirrors the enemy's combat
 * flag each frame. Health at or below zero fires the death animation once and switches off combat,
 * movement and floating text. A stopped NavMeshAgent clears Running.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class EnemyAnimatorBoolSetter : NetworkBehaviour
{
    private Enemy enemy;
    private Animator animator;

    private bool isDead = false;

    private EnemyMovement move;
    private EnemyCombat combat;
    private List<TextMesh> textMeshes;
    private UnityEngine.AI.NavMeshAgent agent;

    private void Start()
    {
        // Enemy, Animator, EnemyCombat and the text meshes are looked up among children; movement
        // and the agent are looked up on this object.
        enemy = GetComponentInChildren<Enemy>();
        animator = GetComponentInChildren<Animator>();
        move = GetComponent<EnemyMovement>();
        combat = GetComponentInChildren<EnemyCombat>();
        textMeshes = new List<TextMesh>(GetComponentsInChildren<TextMesh>());
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
    }

    private void Update()
    {
        if (!IsServer) return;

        if (enemy != null)
        {
            if (enemy.GetInCombat())
            {
                animator.SetBool("InCombat", true);
            }
            else
            {
                animator.SetBool("InCombat", false);
            }
        }

        if (enemy.currentHealth.Value <= 0 && !isDead)
        {
            Die();
            // isDead makes Die run only once even though health stays at zero.
            isDead = true;
        }

        if (agent != null && agent.speed <= 0)
        {
            // This script only clears Running; it never sets it to true.
            animator.SetBool("Running", false);
        }
    }

    public void Die()
    {
        // Disables combat and movement so the dead enemy stops acting while the Dead animation
        // plays.
        combat.enabled = false;
        move.enabled = false;

        foreach (TextMesh t in textMeshes)
        {
            t.gameObject.SetActive(false);
        }

        animator.SetTrigger("Dead");
    }   
}
