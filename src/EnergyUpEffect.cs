/*
 * Switches a character between its normal and energy-up look and drives the energy model's
 * Animator. OnEnergyUpEffect refills HP to HPmax on every call, stores the requested state in
 * m_energying and toggles the normal model, energy model and bone objects to match. When turning
 * on, it also spawns BeginSFX as a child and calls FromNormalToEnergyUp on a CharacterSystem on
 * the same object. Start caches the Animator of the "EnergyUp" child, and the walk and attack
 * methods act only while that child is active in the hierarchy.
 */
using UnityEngine;


public class EnergyUpEffect : MonoBehaviour {
    public Animator m_energyAnimator;
    public bool m_energying;

    public GameObject NormalCharacter;
    public GameObject EnergyCharacter;
    public GameObject NormalBone;
    public GameObject BeginSFX;
    public SkinnedMeshRenderer Toon;
    public CharacterStatus characterStatus;
    
    /// <summary>
    /// Makes the same visibility changes as the energy branch of OnEnergyUpEffect, but leaves HP,
    /// m_energying, BeginSFX and CharacterSystem untouched.
    /// </summary>
    public void ChangeBackToEnergyUp()
    {
        if (NormalCharacter) NormalCharacter.SetActive(false);
        if (EnergyCharacter) EnergyCharacter.SetActive(true);
        
        if(NormalBone)
        {
            NormalBone.SetActive(false);
        }
        
        if (Toon) Toon.enabled = true;
    }

    public void OnEnergyUpEffect(bool _energy,bool callFromSwapOutSpecialAvatar = false)
    {
        if(characterStatus) { characterStatus.HP = characterStatus.HPmax; }

        m_energying = _energy;

        if (m_energying)
        {
            if (NormalCharacter) NormalCharacter.SetActive(false);
            if (EnergyCharacter) EnergyCharacter.SetActive(true);

            if (NormalBone)
            {
                NormalBone.SetActive(false);
            }

            // The spawned effect is parented at this object's local origin, so it follows the
            // character.
            if (BeginSFX != null)
            {
                GameObject go = GameObject.Instantiate(BeginSFX);
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
            }

            CharacterSystem cs = GetComponent<CharacterSystem>();
            if(cs != null)
            {
                cs.FromNormalToEnergyUp();
            }
        }
        else
        {
            if (NormalCharacter) NormalCharacter.SetActive(true);
            if (EnergyCharacter) EnergyCharacter.SetActive(false);

            if (NormalBone)
            {
                NormalBone.SetActive(true);
            }
            CharacterSystem cs = GetComponent<CharacterSystem>();
            // When the call comes from swapping out a special avatar, only the visibility changes
            // apply and CharacterSystem is not switched back to normal.
            if (cs != null && !callFromSwapOutSpecialAvatar)
            {
                cs.FromEnergyUpToNormal();
            }
        }
        // The Toon renderer is enabled in both branches.
        if (Toon) Toon.enabled = true;
    }

    void Start()
    {
        // Needs a direct child named "EnergyUp" that carries an Animator.
        m_energyAnimator = transform.Find("EnergyUp").GetComponent<Animator>();
    }

    public void ChangeMoveState()
    {
        if (m_energyAnimator && m_energyAnimator.gameObject.activeInHierarchy)
        {                      
            m_energyAnimator.SetBool("AliveWalk",true);
        }
    }

    public void StopMoveState()
    {
        if (m_energyAnimator && m_energyAnimator.gameObject.activeInHierarchy)
        {
            m_energyAnimator.SetBool("AliveWalk", false); 
        }
    }

    public void ChangeAttackState()
    {
        if(m_energyAnimator && m_energyAnimator.gameObject.activeInHierarchy)
        {
            // Walking is cleared first. The spin trigger is set only when base layer 0 is not
            // already in SpinAttack, so repeated calls during the attack add no extra trigger.
            StopMoveState();
            if (!m_energyAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.SpinAttack"))
            {
                m_energyAnimator.SetTrigger("Spin Attack");
            }
        }
    }
}
