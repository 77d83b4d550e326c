/*
 * Moves a character through a CharacterController using a smoothed velocity: Move sets a target
 * direction, and each Update eases toward it, adds gravity when airborne and moves the controller.
 * Jump starts a timed dash that changes the easing rate and adds a forward push until
 * FlashMovingCheck ends it. A navigation path (MoveToPositionVec, MoveToPositionNav,
 * TryToResumeNav) shifts the transform directly, but only while grounded and not dashing. Trap
 * status and a finished TimeCountdown block movement, and GroundChecking is shared by all these
 * paths.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using System;
using Lit.Unity;

[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : Lit.Unity.LitBehaviour
{
    float flashVelocity = 0;
    public CharacterController controller;
    public float jumpMoveMult = 0.5f;
    public float falshMovingMult = 0.35f;
    public float GravityMult = 1;
    public float Slip = 10;

    /// <summary>
    /// Current velocity, eased toward targetDirection every frame; Stop clears both so no glide is
    /// left over.
    /// </summary>
    private Vector3 moveDirection = Vector3.zero;
    private Vector3 targetDirection = Vector3.zero;
    [HideInInspector]
    public bool CanMoveDown = true;
    public float DistanceToGround = 0.1f;

    public bool pauseNav;
    public bool resumeNav;
    public Vector3? cacheNavPos;
    public bool triggerOffMeshLink;
    [HideInInspector]
    public CharacterStatus status;
    [HideInInspector]
    public CharacterSystem system;

    //Char
    bool isGrounded = false;
    //FlashMoving
    public float m_flashMoveTime = 0.5f;
    /// <summary>
    /// Dash timer that Jump resets to 0; FlashMovingCheck ends the dash when it reaches
    /// m_flashMoveTime.
    /// </summary>
    float m_passTime = 0;
    bool m_falshMoving = false;
    float m_flashSpeed = 60;

    //HitMoving
    float hitSpeed = 4;
    bool isHiting = false;
    Vector3 dir = new Vector3();
    float minFactor = 0.001f;

    void Awake()
    {
        // RequireComponent guarantees a CharacterController, so Move's null check only fails if
        // the field is later cleared.
        controller = GetComponent<CharacterController>();
    }

    void Start()
    {
        if (GetComponent<Collider>())
        {
            // Half the collider height, so the ground ray in GroundChecking reaches 0.1 below the
            // bottom of the bounds.
            DistanceToGround = GetComponent<Collider>().bounds.extents.y;
        }

        status = GetComponent<CharacterStatus>();
        system = GetComponent<CharacterSystem>();
    }

    public Vector3 MovementDir
    {
        get
        {
            // Normalizing before zeroing y shortens the result when there is vertical motion:
            // (1,1,0) becomes (0.707,0.707,0), then (0.707,0,0).
            Vector3 md = moveDirection.normalized;
            md.y = 0;
            return md;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if(status.isTrap)
        {
            return;
        }

        if (TimeCountdown.Instance && TimeCountdown.Instance.isOver)
        {
            return;
        }

        if (m_falshMoving)
        {
            moveDirection = Vector3.Lerp(moveDirection, targetDirection, Time.deltaTime * status.MaxSlip);
        }
        else
        {
            // Vector3.Lerp clamps t to 1; with Slip 10 at 0.02 s per frame, t is 0.2, so the
            // velocity closes 20% of the gap each frame.
            moveDirection = Vector3.Lerp(moveDirection, targetDirection, Time.deltaTime * Slip);
        }

        if (m_falshMoving)
        {
            // While dashing, flashVelocity (60 from Jump) is added along the current heading, and
            // the Lerp above pulls the result back toward targetDirection.
            moveDirection += moveDirection.normalized * flashVelocity;
        }
        isGrounded = GroundChecking();
        if (!isGrounded && CanMoveDown)
        {
            // At GravityMult 1 and 0.02 s per frame, vertical speed drops by 1.8 each frame until
            // GroundChecking reports ground.
            moveDirection.y -= 90 * GravityMult * Time.deltaTime;
        }

        if (m_falshMoving)
        {
            // Adds 13.4 units per second along the character's facing on top of the eased velocity
            // for the whole dash.
            var mv = moveDirection + transform.forward * 6.7f * 2;
            mv *= Time.deltaTime;
            if (!CanMoveDown)
            {
                mv *= falshMovingMult;
            }
            controller.Move(mv);
        }
        else if (!CanMoveDown)
        {
            // The stored velocity itself is scaled, so at 0.5 it is halved every frame before the
            // next Lerp pulls it back toward the target.
            moveDirection *= jumpMoveMult;
            controller.Move(moveDirection * Time.deltaTime);
        }
        else
        {
            controller.Move(moveDirection * Time.deltaTime);
        }

        if (FlashMovingCheck())
        {

        }
        else
        {
            // FlashMovingCheck returns false on every path, so this line runs after every Update
            // and the Jump boost is in moveDirection for a single frame.
            flashVelocity = 0;
        }
    }

    public bool TryToResumeNav()
    {
        isGrounded = GroundChecking();
        if(!isGrounded)
        {
            return false;
        }
        
        if (resumeNav)
        {
            // Cleared whenever the character is grounded, even when no agent or cached position
            // exists and the method returns false.
            resumeNav = false;
            if (GetComponent<UnityEngine.AI.NavMeshAgent>() != null)
            {
                if (cacheNavPos != null)
                {
                    GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
                    var cachePos = cacheNavPos.Value;
                    if (GetComponent<UnityEngine.AI.NavMeshAgent>().isOnNavMesh)
                    {
                        GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(cachePos);
                    }
                    // Dropped even when the agent is off the NavMesh and no destination was set.
                    cacheNavPos = null;
                    return true;
                }
            }
        }

        return false;
    }

    public bool MoveToPositionVec(Vector3 vec)
    {
        if (status.isTrap)
        {
            return false;
        }

        if (TimeCountdown.Instance && TimeCountdown.Instance.isOver)
        {
            return false;
        }

        isGrounded = GroundChecking();

        // Direct transform moves bypass the controller, so they are refused mid-dash or in the
        // air, leaving those cases to Update.
        if (m_falshMoving || !isGrounded)
            return false;


        transform.position += vec * Time.deltaTime;
        return true;
    }

    public void MoveToPositionNav(Vector3 offset, Vector3 dist)
    {
        if (status.isTrap)
        {
            return;
        }

        if (TimeCountdown.Instance && TimeCountdown.Instance.isOver)
        {
            return;
        }

        isGrounded = GroundChecking();

        if (m_falshMoving || !isGrounded)
            return;

        if (dist.magnitude > 0.2f)
        {
            var mvDst = dist;
            // Caps the step at offset speed per frame, taken along offset: offset magnitude 5 at
            // 0.02 s gives a step of 0.1, even when dist is 3.
            if ((offset.magnitude * Time.deltaTime) < mvDst.magnitude)
            {
                mvDst = offset * Time.deltaTime;
            }

            transform.position += mvDst;
        }
        //avoid not move anymore
        else
        {
            // Moves a fraction 10·deltaTime of the remaining distance, e.g. 20% per frame at 0.02
            // s, so the last 0.2 units are still covered.
            transform.position += Vector3.Lerp(Vector3.zero, dist, 10.0f * Time.deltaTime);
        }
    }

    public void Jump(float jumpSpeed)
    {
        if (status.isTrap)
        {
            return;
        }

        if (!m_falshMoving)
        {
            m_falshMoving = true;
            flashVelocity = m_flashSpeed;
            m_passTime = 0;
            // The flash sound plays only for objects tagged like the player manager's character.
            if(MainUI.Instance && MainUI.Instance.playerManager && this.gameObject.CompareTag(MainUI.Instance.playerManager.character.gameObject.tag))
            {
                AudioController.Play("flash", this.transform.position, this.transform);
            }
        }
    }

    public void Move(Vector3 dir)
    {
        if (controller)
        {
            targetDirection = dir;
        }
    }

    public void Stop()
    {
        moveDirection = Vector3.zero;
        targetDirection = Vector3.zero;
    }

    public bool GroundChecking()
    {
        if (GetComponent<Collider>())
        {
            if(controller.isGrounded)
            {
                return true;
            }

            RaycastHit hit;
            if (Physics.Raycast(GetComponent<Collider>().bounds.center,
                           -Vector3.up, out hit, DistanceToGround + 0.1f))
            {
                return true;
            }
        }
        return false;
    }

    public bool FlashMovingCheck()
    {
        m_passTime += Time.deltaTime;
        if (m_passTime >= m_flashMoveTime)
        {
            m_passTime = 0;
            // Clears the dash flag and returns that false value, so the method never returns true.
            return m_falshMoving = false;

        }
        return false;
    }

    void HitMove()
    {
        if (!isHiting)
            return;

        // Hit movement ends as soon as the input has no x or z component above minFactor.
        if (!isPressKey())
        {
            controller.Move(Vector3.zero);
            isHiting = false;
            return;
        }
        if (isPressRightLeft())
        {
            // Only the horizontal x axis of the input is kept, so the push runs sideways in world
            // x.
            dir = MainUI.Instance.pcc.direction;
            dir.z = 0;
            dir.y = 0;
            dir.Normalize();
        }
        if (dir == Vector3.zero)
            dir = transform.right;

        controller.Move(dir * hitSpeed * Time.deltaTime);
    }

    bool isPressRightLeft()
    {
        if (Mathf.Abs(MainUI.Instance.pcc.direction.x) > minFactor)
            return true;

        return false;
    }

    bool isPressKey()
    {
        if (Mathf.Abs(MainUI.Instance.pcc.direction.z) > minFactor ||
            Mathf.Abs(MainUI.Instance.pcc.direction.x) > minFactor)
            return true;

        return false;
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Starts hit movement once per contact; further obstacle hits are ignored until HitMove
        // clears isHiting.
        if (hit.gameObject.CompareTag("Obstacle") && !isHiting)
        {
            isHiting = true;
            dir = transform.right;
        }
    }
}
