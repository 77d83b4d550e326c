/*
 * A pooled mine that falls along an arc onto the ground, then waits for a contact or its timer
 * before it explodes. OnEnable clears the state of each shot, and InitData sets the horizontal
 * speed and a starting vertical speed from a ground raycast. Update advances the arming timers
 * before any movement, so the timers keep running after landing. A contact arms a TriggerTime
 * fuse. DoExplosive deals area damage and returns the mine's parent object and its range circle to
 * the pool.
 */
using UnityEngine;
using NorriLia;

public class MineBullet : BulletBase
{
    /// <summary>  物体初速度 </summary>
    private float vertSpeed = 0;
    private Vector3 hSpeed = Vector3.zero;
    private Vector3 vSpeed = Vector3.zero;
    public float gravity = -9.8f;
    public float TriggerTime = 2f;

    float delta;
    Collider _collider;
    bool isGround = false;
    float counter = 0f;
    bool isTrigger = false;
    private float m_triggerTime;

    public GameObject AoeCircle;
    private GameObject circle;
    public bool showCircle = true;
    public float CircleOffset = 0.2f;

    /// <summary>  上一个重力值 </summary>
    private float m_lastGravity = -9.8f;

    private bool shownCircle;

    protected override void OnEnable()
    {
        isGround = false;
        vertSpeed = 0;
        delta = counter = 0;
        hSpeed = vSpeed = Vector3.zero;
        isTrigger = false;
        m_triggerTime = 0f;


        // 子弹间的随机浮动
        m_lastGravity = gravity + Random.Range(-1f, 1f);
    }

    public override void InitData(WeaponLevelArgs levelArgs, GameObject owner, GameObject target = null,bool snycDir=true)
    {
        base.InitData(levelArgs, owner, target,snycDir);
        _collider = GetComponent<Collider>();

        hSpeed = transform.forward.normalized * levelArgs.speed;
        if (_collider != null)
        {
            RaycastHit hit;
            if (Physics.Raycast(_collider.bounds.center, -Vector3.up, out hit))
            {
                if (hit.collider.tag.Equals("GroundCol"))
                {
                    float distToGround = (hit.point - transform.position).magnitude;
                    // 初始垂直方向速度
                    //不加初速度重力带入下列式初速度反推公式求得
                    vertSpeed = distToGround / Lifetime - 0.5f * (-m_lastGravity) * Lifetime;
                }
            }
        }
    }
    void Update()
    {
        counter += Time.deltaTime;
        // LevelArgs must be a MineGunLevelArgs here, and also in DoExplosive and ShowDamageRange.
        MineGunLevelArgs m_levelArgs = LevelArgs as MineGunLevelArgs;
        // With lifetime 5 and TriggerTime 2, the circle appears at 3 s and the mine explodes at 5
        // s. If a contact triggers it at 1 s, the circle shows at once and the blast comes at 3 s.
        if (counter >= m_levelArgs.lifetime- TriggerTime && !isTrigger && !shownCircle)
        {
            ShowDamageRange();
        }

        if (shownCircle && circle)
        {
                circle.transform.position = transform.position;
        }
 
        if ( counter >= m_levelArgs.lifetime)
        {
            DoExplosive(null);
            return;
        }

        if (isTrigger)
        {
            m_triggerTime += Time.deltaTime;
            if (m_triggerTime>=TriggerTime)
            {
                isTrigger = false;
                m_triggerTime = 0f;
                DoExplosive(null);
            }
        }

        // Once CanHit has seen GroundCol the mine stops moving, but the timers above keep
        // counting.
        if (isGround)
        {
            return;
        }

        vSpeed.y = -vertSpeed + gravity * (delta += Time.deltaTime);
        transform.Translate(hSpeed * Time.deltaTime, Space.World);
        transform.Translate(vSpeed * Time.deltaTime, Space.World);
    }

    protected override bool CanHit(GameObject other)
    {
        if (other.CompareTag("GroundCol"))
        {
            isGround = true;
            return false;
        }
        return base.CanHit(other);
    }
  

    protected override void DoExplosive(GameObject other)
    {
        if (Explosive)
        {
            GameObject explosion = Instantiate(Explosive, transform.position, transform.rotation);           
            MineGunLevelArgs levelArgs = LevelArgs as MineGunLevelArgs;
            AOEAttenuationDamage aoe = explosion.GetComponent<AOEAttenuationDamage>();
            aoe.radius = levelArgs.explosionRange;
            aoe.ApplyDamage(levelArgs.damage, gameObject, Owner);
            AudioController.Play("explode");
       }
        // The mine's root is its parent object, so that object is what goes back to the pool.
        ObjectPool.Instance.ReleaseGameObject(transform.parent.gameObject,false);
        if (circle)
        {
            ObjectPool.Instance.ReleaseGameObject(circle,false);
            circle = null;
        }
       shownCircle = false;
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if(!CanHit(other.gameObject))
        {
            return;
        }

        // Only the first valid contact arms the fuse; later contacts do not restart it.
        if (!isTrigger)
        {
            isTrigger = true;
            if (!shownCircle)
            {
                ShowDamageRange();
            }
        }
    }

    public void ShowDamageRange()
    {
        if (showCircle)
        {
            circle = ObjectPool.Instance.GetGameObject(AoeCircle, transform.position + Vector3.up * CircleOffset,
              Quaternion.identity, false);
            MineGunLevelArgs m_levelArgs = LevelArgs as MineGunLevelArgs;
            circle.transform.localScale = new Vector3(m_levelArgs.explosionRange, 1, m_levelArgs.explosionRange);

        }
        shownCircle = true;
        // The arming sound plays only for mines owned by the local player's character.
        if (MainUI.Instance && MainUI.Instance.playerManager && Owner.GetInstanceID() ==
            MainUI.Instance.playerManager.character.GetInstanceID())
        {
            AudioController.Play("bomb");
        }
    }

}
