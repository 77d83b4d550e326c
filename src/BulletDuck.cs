/*
 * Drives a pooled bullet that hops along while steering toward the nearest character within
 * radius, excluding its owner. Each physics step first refreshes the target, then moves forward at
 * level speed, turning gradually toward the target if there is one, and finally applies the
 * vertical hop. Objects tagged as obstacles also count as hits.
 */
using UnityEngine;

using NorriLia;

/// <summary>
/// 鸭子子弹：跳动，追踪敌人，
/// </summary>
public class BulletDuck : BulletBase 
{
    float dt = 0;
    public float radius = 2;
    public float angularVelocity = 2;

    public float gravity = 9.8f;
    public float upSpeed = 5.0f;
    private Collider _collider;

    protected override void OnEnable()
    {
        // Resetting the hop timer on reuse starts every launch with the full upward speed.
        dt = 0;
        base.OnEnable();
    }

    // Use this for initialization
    void Start ()
    {
        _collider = GetComponent<Collider>();
    }
	
	void FixedUpdate ()
    {
        CheckTarget();

        if (!Target)
        {
            transform.position += transform.forward.normalized * LevelArgs.speed * Time.fixedDeltaTime;
        }
        else
        {
            Quaternion targetDirAngle = Quaternion.LookRotation(Target.transform.position - transform.position, Vector3.up);
            //逐渐旋转世targetDir
            transform.rotation = Quaternion.Slerp(transform.rotation, targetDirAngle, Time.fixedDeltaTime * angularVelocity);

            transform.position += transform.forward.normalized * LevelArgs.speed * Time.fixedDeltaTime;
        }

        UpdateUpDownJump();
    }

    private void CheckTarget()
    {
        if (!Target)
        {
            //先寻找敌人
            Target = SearchTarget();
        }
        else
        {
            CharacterSystem player = Target.GetComponent<CharacterSystem>();
            if (player && player.IsDead)
            {
                //寻找目标
                Target = SearchTarget();
            }
            else
            {
                float dis = Vector3.Distance(transform.position, Target.transform.position);
                // A target that moves out of radius is replaced by whatever is nearest now, or by
                // none, in which case the bullet flies straight.
                if(dis > radius)
                {
                    Target = SearchTarget();
                }
            }
        }
    }

    /// <summary>
    /// 寻找敌人并跟随过去
    /// </summary>
    /// <returns></returns>
    private GameObject SearchTarget()
    {
        CharacterCast charactcast = CharacterArray.GetNearestCharacter(this.gameObject, 360, radius, false, new int[] { Owner.gameObject.GetInstanceID() });
        return charactcast ? charactcast.m_object : null;
    }

    private void UpdateUpDownJump()
    {
        Vector3 tmpPos = Vector3.zero;
        // Vertical speed is upSpeed minus gravity times elapsed time; with the defaults 5 and 9.8
        // it turns downward after about 0.51 seconds. Ground found within 0.4 below the collider
        // centre resets the timer and starts the next hop.
        tmpPos.y = upSpeed - gravity * (dt += Time.fixedDeltaTime);
        transform.position += tmpPos * Time.fixedDeltaTime;

        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(_collider.bounds.center, -Vector3.up, out hit, 0.4f))
        {
            dt = 0f;
        }
    }

    protected override bool CanHit(GameObject other)
    {
        bool result = base.CanHit(other);

        var isObstacle = other.CompareTag("Obstacle") ;

        return result || isObstacle;
    }
}
