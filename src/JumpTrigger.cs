/*
 * Launches characters in an arc toward a target point when they enter a trigger box. JumpTrigger
 * works out the starting velocity and adds a Jumper component. Jumper then moves the object each
 * physics step and removes itself when the jump ends. While a jump runs, navigation and downward
 * motion are paused, and Jumper turns them back on before it goes.
 */
using UnityEngine;

public class Jumper : MonoBehaviour
{
    /// <summary>
    /// Must be set before the first FixedUpdate. DoJumpImpl sets it right after AddComponent.
    /// </summary>
    public JumpInfo info { set { _info = value; } }
    bool jumping = false;
    JumpInfo _info;
    CharacterMotor motor;
    float dt = 0;
    void Start()
    {
        motor = GetComponent<CharacterMotor>();
        if (GetComponent<UnityEngine.AI.NavMeshAgent>() != null)
        {
            // Saves the navigation position and hands movement over from the NavMeshAgent to this
            // jump.
            motor.cacheNavPos = GetComponent<NavCtrl>().cachePos;
            GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            motor.pauseNav = true;
        }
    }
    void FixedUpdate()
    {
        RaycastHit hit;
        bool onGround = Physics.Raycast(transform.position, -Vector3.up, out hit, 0.9f);
        // The jump ends on timeout, or on landing on an object tagged GroundCol. Ground is only
        // checked once jumping is true, so standing on the ground at take-off does not end the
        // jump.
        if (dt > _info.time || (jumping && onGround && hit.transform.tag.Equals("GroundCol")))
        {
            // Removes only this component and returns motor control. A new jump can start after
            // this.
            Destroy(this);
            motor.CanMoveDown = true;
            motor.pauseNav = false;
            motor.resumeNav = true;
            return;
        }

        jumping = true;
        // Vertical velocity from gravity grows with elapsed time. It is added to the constant
        // launch speed, which also includes the motor's movement direction.
        _info.vSpeed.y = _info.gravity * (dt += Time.fixedDeltaTime);
        Vector3 finalspeed = _info.speed;
        finalspeed += motor.MovementDir;
        transform.Translate(finalspeed * Time.fixedDeltaTime, Space.World);
        transform.Translate(_info.vSpeed * Time.fixedDeltaTime, Space.World);
    }
}

public class JumpTrigger : MonoBehaviour
{
    public Transform target;
    BoxCollider bCollier;
    public float time = 0.75f;
    public float gravity = -9.8f;

    void OnDrawGizmos()
    {
        if (!bCollier)
            bCollier = GetComponent<BoxCollider>();

        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(bCollier.transform.position + bCollier.center, bCollier.size);
        Gizmos.DrawSphere(target.position, 0.3f);
    }

    void OnTriggerEnter(Collider collider)
    {
        GameObject obj = collider.gameObject;
        if (!CanJump(obj)) return;
        
        DoJumpImpl(obj);
    }

    void OnTriggerStay(Collider collider)
    {
    }

    public void DoJumpImpl(GameObject obj)
    {
        obj.GetComponent<CharacterMotor>().CanMoveDown = false;
        Transform it = obj.transform;
        var info = new JumpInfo
        {
            time = this.time,
            gravity = this.gravity,
            target = this.target,
            speed = new Vector3(
                (target.position.x - it.position.x) / time,
                (target.position.y - it.position.y) / time - 0.5f * gravity * time,
                (target.position.z - it.position.z) / time),
            vSpeed = Vector3.zero
        };
        Jumper jumper = obj.AddComponent<Jumper>();
        jumper.info = info;

        // The jump sound plays only for objects with the same tag as the player character.
        if (!MainUI.Instance || !MainUI.Instance.playerManager || !it.CompareTag(MainUI.Instance.playerManager.character.gameObject.tag)) return;
        AudioController.Play("jump", it.position, it);
    }
    public bool CanJump(GameObject obj)
    {
        // A jump is refused if the object is already jumping, has no CharacterController, or its
        // fatSwitch is fatting.
        bool res = true;
        if (obj.GetComponent<Jumper>())
        {
            res = false;
        }
        if (obj.GetComponent<CharacterController>() == null) res = false;
        if (obj.GetComponent<CharacterStatus>() && obj.GetComponent<CharacterStatus>().fatSwitch.isFatting) res = false;
        return res;
    }
}
