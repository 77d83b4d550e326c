/*
 * Weapon items turn an attack call into projectiles, and pickup, spawn-point, navigation-test and
 * settings components support them. A weapon checks its owner and heat and calls the base attack.
 * It then spawns or pools a projectile, fills in damage and level arguments, and plays a sound.
 * Gold spawn points register in Awake in a static list that GoldResurgentManager draws from.
 * Pickups act on the CharacterInventory of whatever touches them. CommonParam and EntityManager
 * hold lookup tables that other code reads by rank, name or key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using NorriLia;


public class WeaponMineGun : ItemInventory
{
	/// <summary>
	/// Entries are indexed by 1-based level, so entry 0 holds level 1, and the last entry also
	/// feeds fury arguments.
	/// </summary>
	public List<MineGunLevelArgs> LevelArgs;
	/// <summary>
	/// Pool prefab used when the owner is not the main player's object; Missle is used otherwise.
	/// </summary>
	public GameObject enemyMissle;
	/// <summary>
	/// Number of mines spread evenly around the owner in one fury burst; 12 gives one mine every 30
	/// degrees.
	/// </summary>
	public int FuryCount = 12;

	//武器攻击
	public override void WeaponAttack(GameObject owner)
	{
		// The guard runs before base.WeaponAttack, so a max-hot or prefab-less weapon does none of
		// the base attack work.
		if (owner == null || Missle == null || IsMaxHot) return;
        base.WeaponAttack(owner);

		MineBullet minebullet = CreateMine(Quaternion.identity);
        // While fury is on, fury arguments replace the current level's arguments.
        WeaponLevelArgs args = (bFury) ? GetFuryArgs() : GetLevelArgs(level);
        minebullet.InitData(args, owner, target, true);

        AudioController.Play("zhadanqiang" , transform.position , transform.parent);
	}

	public override void OnFury()
	{
		base.OnFury();
		//attack once more
		base.WeaponAttack(Owner);
        // With FuryCount 12, ang is 30 and the mines face yaw offsets 0, 30, and so on up to 330
        // degrees, each added to the owner's yaw.
        float ang = 360.0f / FuryCount;
		for(int i=0;i<FuryCount;i++)
		{
			Vector3 ownerRodAng = Owner.transform.rotation.eulerAngles;
			// Rotates about the owner's up axis so the ring follows the owner's current heading.
			Quaternion rot = Quaternion.AngleAxis(ang * i + ownerRodAng.y, Owner.transform.up);

			MineBullet minebullet = CreateMine(rot);
			WeaponLevelArgs args = (bFury) ? GetFuryArgs() : GetLevelArgs(level);
            minebullet.InitData(args, Owner, target, false);
		}

        AudioController.Play("zhadanqiang" , transform.position , transform.parent);
	}

    private MineBullet CreateMine(Quaternion q){

        GameObject mineObj = null;
        // Compares instance IDs to decide whether the owner is the main player's object, which
        // picks the player or enemy prefab.
        if (MainUI.Instance && MainUI.Instance.playerManager &&
             Owner.gameObject.GetInstanceID() == MainUI.Instance.playerManager.gameObject.GetInstanceID()) {
			mineObj = NorriLia.ObjectPool.Instance.GetGameObject(Missle, bulletInitPos, q, false);
        } else {
			mineObj = NorriLia.ObjectPool.Instance.GetGameObject(enemyMissle, bulletInitPos, q, false);
        }

        // The pooled object carries one mine per level under MineBase; only the child named
        // "level" plus Level is kept active.
        List<MineBullet> _mines = mineObj.transform.GetComponent<MineBase>().mines;
        MineBullet minebullet = null;
        for (int i = 0; i < _mines.Count; ++i) {
            var _mine = _mines[i];
            // For example, Level 2 matches a child named "level2". Every other child is switched
            // off so only one variant shows.
            if (_mine.gameObject.name.Equals("level" + Level)){

                if (!_mine.gameObject.activeInHierarchy) { 
					_mine.gameObject.SetActive(true);
                }
                minebullet = _mine;
            } else {

                if (_mine.gameObject.activeInHierarchy)
                {
					_mine.gameObject.SetActive(false);
                }
            }
        }

        // Null when no child name matches; if several match, the last one in the list is returned.
        return minebullet;
    }

	//初始子弹属性
	public override WeaponLevelArgs GetLevelArgs(int? lv=null)
	{
		int lv1 = lv.HasValue ? lv.Value : level;

		// Clamps to the list size, so with 5 entries a level of 7 reads index 4, the last entry.
		lv1 = Mathf.Min(lv1, LevelArgs.Count);
		return LevelArgs [lv1 - 1];
	}

	public override WeaponLevelArgs GetFuryArgs ()
	{
		if (!bFury) {
			ZDebug.LogError ("Weapon Is Not Fury!");
			// Falls back to the current level's arguments after logging, so callers still get a
			// value.
			return LevelArgs [level - 1];
		}
		
		MineGunLevelArgs args = LevelArgs [LevelArgs.Count - 1];
		// Sets the fury attack speed on the object Clone returns rather than writing into the
		// LevelArgs entry.
		MineGunLevelArgs tempArgs = (MineGunLevelArgs)args.Clone ();
		tempArgs.attackSpeed = furyArgs.attackSpeed;
		return tempArgs;
	}
}

public class WeaponShotgun : ItemInventory
{
	//散弹走火区域角度
	public float fireAreaAngle = 30f;
	//散弹弹丸颗数
	public int fireBulletNumber = 3;

	//武器攻击
	public override void WeaponAttack(GameObject owner)
	{
		// Returns before base.WeaponAttack when there is no owner. Unlike the max-hot check below,
		// that check still lets the base attack run.
		if (!owner)
			return;

        base.WeaponAttack(owner);

		if (IsMaxHot) {
			ZDebug.Log ("current weapon is Max Hot!!!");
			return;
		}

		//1. 每颗子弹旋转后位置
		float angAdd = fireBulletNumber > 1 ? fireAreaAngle / (fireBulletNumber - 1) : 0f;
		
		// The Missle check in the loop condition means no pellets spawn when the prefab is unset.
		for (int i = 0; i < fireBulletNumber && Missle; i++)
		{
			Vector3 ownerRodAng = owner.transform.rotation.eulerAngles;
			// Pellets are centred on the owner's yaw. With 30 degrees and 3 pellets, angAdd is 15
			// and the offsets are -15, 0 and +15; a single pellet uses offset 0.
			Quaternion rot = Quaternion.AngleAxis(angAdd * (i - (fireBulletNumber - 1) * 0.5f) + ownerRodAng.y, owner.transform.up);

			var bullet = GameObject.Instantiate(Missle, bulletInitPos, rot);
			// Tags the pellet after the character system's tag; a "Player" tag gives
			// "PlayerBullet".
			bullet.tag = system.gameObject.tag + "Bullet";
			MissileBase miss = bullet.GetComponent<MissileBase>();
			if (miss)
			{
				miss.Owner = owner;
				miss.Damage = Damage;
				miss.Inz(target);
			}
		}
	}
}

public class YuFaZhang : ItemInventory
{
 
	//武器攻击
	public override void WeaponAttack(GameObject owner)
	{
		if (!owner || IsMaxHot)
			return;

        base.WeaponAttack(owner);

        if (Missle)
        {
            GameObject bullet = GameObject.Instantiate(Missle, bulletInitPos, Quaternion.identity);
            // The projectile starts along the owner's facing; InitData below turns it toward the
            // target if one is given.
            bullet.transform.forward = owner.transform.forward;
            YuQiang miss = bullet.GetComponent<YuQiang>();
            if (miss)
            {
                miss.damage = Damage;
                miss.InitData(owner, target);

                // The sound plays only when the spawned object has a YuQiang component.
                AudioController.Play("jiqiang" , transform.position , transform.parent);
            }
        }
	}
}

/// <summary>
/// Projectile that moves forward at a fixed speed, turns toward the nearest character within radius
/// and bobs vertically. It damages the first valid character it touches and is destroyed after
/// lifetime seconds.
/// </summary>
public class YuQiang : MonoBehaviour
{
	/// <summary>
	/// 初始化向上的冲量，开始下落的延迟
	/// </summary>
	public float upSpeed = 5, gravity = 9.8f;
	
	[HideInInspector]
	public int damage;
	[HideInInspector]
	public GameObject owner;

	/// <summary>
	/// 搜索目标、跟随目标的参数
	/// </summary>
	public float speed = 4, lifetime = 2, radius = 2, angularVelocity = 2f;

	/// <summary>
	/// Seconds since the last ground contact; it drives the falling part of the vertical arc.
	/// </summary>
	private float dt = 0;
	private Collider _collider;
	[HideInInspector]
	public GameObject target;

	public GameObject explosive;
	
	public void InitData(GameObject owner, GameObject target = null)
	{
		this.owner = owner;
		this.target = target;
		// Faces the target at spawn; FixedUpdate keeps turning toward it after that.
		if (target) transform.LookAt(target.transform);
	}

	void Start()
	{
		_collider = GetComponent<Collider>();

		// Destruction is scheduled once, so the projectile disappears after lifetime seconds even
		// if it never hits.
		Destroy(gameObject, lifetime);
	}
	
	void FixedUpdate()
	{
		CheckTarget();

		if (!target)
		{
			transform.position += transform.forward.normalized * speed * Time.fixedDeltaTime;
		}
		else
		{
			Quaternion destRot = Quaternion.LookRotation(target.transform.position - transform.position, Vector3.up);
			// Slerps part of the way each step, so angularVelocity limits how fast it turns; the
			// forward move then follows the new heading.
			transform.rotation = Quaternion.Slerp(transform.rotation, destRot, Time.fixedDeltaTime * angularVelocity);
			transform.position += transform.forward.normalized * speed * Time.fixedDeltaTime;
		}

		UpdateUpDownJump();
	}

	/// <summary>
	/// A target is dropped and searched again when it is dead or farther than radius, so homing
	/// only holds within that range.
	/// </summary>
	void CheckTarget()
	{
		if (!target)
		{
			target = SearchTarget();
		}
		else
		{
			CharacterSystem cs = target.GetComponent<CharacterSystem>();
			if (cs && cs.IsDead)
			{
				target = SearchTarget();
				return;
			}
			float distance = Vector3.Distance(transform.position, target.transform.position);
			if(distance > radius)
			{
				target = SearchTarget();
			}
		}
	}

	GameObject SearchTarget()
	{
		// Excludes the owner's instance ID so the projectile never homes on the character that
		// fired it.
		var chara = CharacterArray.GetNearestCharacter(gameObject, 360, radius, false, 
                                 new int[] { owner.gameObject.GetInstanceID() });

		return (chara) ? chara.m_object : null;
	}

	void UpdateUpDownJump()
	{
		Vector3 destPos = Vector3.zero;
		// Vertical speed is upSpeed minus gravity times elapsed time. With 5 and 9.8 it rises for
		// about 0.51 s and then falls faster and faster.
		destPos.y = upSpeed - gravity * (dt += Time.fixedDeltaTime);
		transform.position += destPos * Time.fixedDeltaTime;

		RaycastHit hit;
		// A downward ray of 0.4 units from the collider centre resets dt when something is below,
		// which starts a new upward bounce.
		if (Physics.Raycast(_collider.bounds.center, -Vector3.up, out hit, 0.4f))
		{
			dt = 0;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (!CanHit(other)) {
			return;
		}

		if (explosive) {
			var explosion = GameObject.Instantiate (explosive, transform.position, transform.rotation);
			Destroy (explosion, 2f);
		}

		var damageManager = other.gameObject.GetComponent <DamageManager> ();
		if (damageManager) {

			// Damage is applied first; hit effects and knock-back come from the owner only when
			// the owner still exists.
			damageManager.ApplayDamage (damage, Vector3.zero , owner);

            if (owner){
                owner.GetComponent<CharacterAttack>().ApplyCommonAttackEffect(other.gameObject,  CharacterAttack.AttackType.Ranged);
                owner.SendMessage("OnApplyHitBack" , other.gameObject);
            }
            other.gameObject.SendMessage("OnLockStateChange" , owner);
		}

		// The projectile is destroyed on every accepted hit, whether or not the other object has a
		// DamageManager.
		Destroy(gameObject);
	}

	/// <summary>
	/// Accepts only solid, non-ground colliders that are not the owner and carry one of the four
	/// character or damage tags.
	/// </summary>
	bool CanHit(Collider other) {

		if (other.CompareTag ("Ground"))
			return false;

		Collider collider = other.GetComponent <Collider> ();
		if (collider && collider.isTrigger) {
			return false;
		}

		if (owner.GetInstanceID() == other.gameObject.GetInstanceID()) {
			return false;
		}

		bool hittable = other.CompareTag ("Player") || other.CompareTag ("Enemy") || other.CompareTag ("DamageObj") || other.CompareTag("Monster");
		if (!hittable) {
			return false;
		}
		return true;
	}
}

/// <summary>
/// Gold pickup that adds money and fury to the character touching it, then hides itself and reports
/// to its GoldCreator.
/// </summary>
public class GoldMp : MonoBehaviour
{
	public Hashtable args;
	private bool isGoldMp;
	private bool m_active=true;
	public GoldCreator creator;
	/// <summary>
	/// Money added per pickup.
	/// </summary>
	public int m_value=10;
 
	void Start ()
	{
		// Registers with ComestibleManager on start and unregisters in OnDestroy, so the manager's
		// list follows the object's lifetime.
		SingletonBehaviour<ComestibleManager>.GetInst().AddObject(gameObject);
	}
 
	private void OnTriggerEnter (Collider other)
	{
		var go = other.gameObject;
		var inventory = go.GetComponent<CharacterInventory> ();
		// Monsters and objects without an inventory cannot collect gold.
		if (go.CompareTag ("Monster") || inventory == null)
		{
			return;
		}
		// AnimationEnd deactivates this object, but the rest of this method still runs in the same
		// call.
		AnimationEnd (inventory);

        // The coin sound plays only when the collector shares the main player character's tag.
        if (MainUI.Instance && MainUI.Instance.playerManager &&
            go.CompareTag(MainUI.Instance.playerManager.character.gameObject.tag))
        {
			AudioController.Play("Coin");
        }

		if (inventory) {
			// Fury is capped at the maximum; with fury 90, a gain of 20 and a maximum of 100, the
			// result is 100.
			inventory.furyValue = Mathf.Min (inventory.furyValue + inventory.PerFuryValue, inventory.MaxFuryValue);
		}
	}
 
	//Kill ComestiblesState
	public void AnimationEnd (CharacterInventory inventory)
	{
		inventory.Money += m_value;
		inventory.characterSystem.characterStatus.PickUpCandy();

		m_active = false;
		isGoldMp = false;
		gameObject.SetActive (false);
		// Passes this instance to the creator, which handles the gold after it is collected.
		creator.LostGold (this);
	}
 
	public void Recover ()
	{
		m_active = true;
		gameObject.SetActive (true);
	}

	private void OnDestroy() {
		SingletonBehaviour<ComestibleManager>.GetInst().RemoveObject(gameObject);
	}
}

/// <summary>
/// Marks a gold spawn location, captured once in Awake so later moves of the object do not change
/// it.
/// </summary>
public class GoldResurgent : MonoBehaviour
{
    public Vector3 m_position;
    public GameObject m_object;
    
	void Awake ()
	{
        m_object = gameObject;
        m_position = m_object.transform.position;

        GoldResurgentManager.AddResurgent(this);
	}

    void OnDestroy()
    {
        GoldResurgentManager.Remove(this);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 0.5f);
    }
}

public class GoldResurgentManager : MonoBehaviour
{
    #region static function
    /// <summary>
    /// All registered spawn points.
    /// </summary>
    static private List<GoldResurgent> m_lists = new List<GoldResurgent>();
    /// <summary>
    /// Points handed out since the last reset; the list is cleared whenever it is as large as
    /// m_lists.
    /// </summary>
    static private List<GoldResurgent> m_occupyLists = new List<GoldResurgent>(); 
    
    //随机一个出生点，并加锁
    public static Vector3 GetRandomResurgent()
    {
        Vector3 pos = Vector3.zero;
        //占领出生点 ， 来一个 GoldResurgent 占领一个GoldResurgent ， 当怪物数量等于出生点数量时清空
        if (m_lists.Count > 0)
        {
            // A random point is tried first; if it is taken, the first free point in list order is
            // used instead.
            GoldResurgent resurgent = m_lists[UnityEngine.Random.Range(0, m_lists.Count)];
            //是否存在占领的出生点
            if (m_occupyLists.Contains(resurgent))
            {
                //遍历找下一个可以用的出生点
                for (int i = 0; i < m_lists.Count; ++i)
                {
                    var nonOccupy = m_lists[i];

                    if (!m_occupyLists.Contains(nonOccupy))
                    {
                        resurgent = nonOccupy;
                        break;
                    }
                }
            }
            m_occupyLists.Add(resurgent);
            
            //出生点是否没有在利用的
            if (m_lists.Count == m_occupyLists.Count)
            {
                // With points A, B and C, three calls hand out all three and then clear the list,
                // so the fourth call can pick any of them again.
                m_occupyLists.Clear();
            }

            pos = resurgent.m_position;
        }

        // Vector3.zero when no spawn point is registered.
        return pos;
    }

    public static void AddResurgent(GoldResurgent _r)
    {
        if (!m_lists.Contains(_r))
        {
            m_lists.Add(_r);
        }
    }

    public static void Remove(GoldResurgent _r)
    {
        if (m_lists.Contains(_r))
        {
            m_lists.Remove(_r);
        }
        // The point is also dropped from the handed-out list, and the reset check runs again so
        // the two counts stay consistent.
        m_occupyLists.Remove(_r);
        if (m_lists.Count == m_occupyLists.Count)
        {
            m_occupyLists.Clear();
        }
    }
    #endregion
}

/// <summary>
/// Heart pickup that heals a share of the collector's maximum HP, can spawn an effect on the
/// collector, and can be shown or hidden again through Recover and DisRecover.
/// </summary>
public class HeartMp : MonoBehaviour
{
	public Hashtable args;

	public GameObject SFX;

	private bool isHeartMp;
	//补充血量
	private bool m_active=true;
	/// <summary>
	/// Fraction of HPmax restored; 0.3 with HPmax 250 heals 75.
	/// </summary>
	public float m_value=0.3f;
	public HeartCreator creator;

	private void OnTriggerEnter (Collider other)
	{
		var go = other.gameObject;
		var inventory = go.GetComponent<CharacterInventory> ();
		if (go.CompareTag ("Monster") || inventory == null)
		{
			return;
		}
		AnimationEnd (inventory);
        if (MainUI.Instance && MainUI.Instance.playerManager &&
            go.CompareTag(MainUI.Instance.playerManager.character.gameObject.tag))
        {
            AudioController.Play("recover" );
        }
		if (SFX) {
			GameObject effect = GameObject.Instantiate(SFX, other.transform.position, Quaternion.identity);
			// The effect is parented to the collector so it follows them.
			effect.transform.parent = other.transform;
		}
	}

	//Kill ComestiblesState
	public void AnimationEnd (CharacterInventory inventory)
	{
		// The cast truncates, so with HPmax 15 and 0.3 the heal is 4, not 4.5.
		inventory.characterSystem.characterStatus.HP +=(int)( inventory.characterSystem.characterStatus.HPmax * m_value);
		m_active = false;
		isHeartMp = false;
		gameObject.SetActive (false);
	}
 
	public void Recover ()
	{
		m_active = true;
		isHeartMp = true;
		gameObject.SetActive (true);
	}

	public void DisRecover()
	{
		m_active = false;
		isHeartMp = false;
		gameObject.SetActive (false);
	}

	public bool isActive()
	{
		return m_active;
	}
}

/// <summary>
/// Debug controller that puts the orbit camera in a fixed top-down view over the main character.
/// While that mode is on, a Fire5 press sends the character to the clicked ground point.
/// </summary>
public class NavTestCtrl : MonoBehaviour {

    public GameObject roadSign;
    public GameObject roadSignEff;
    public GameObject navRoadSign;
    public GameObject navRoadSignEff;
    public GameObject nxtPosSign;
    public GameObject nxtPosSignEff;

    private bool bInNavTest = false;

    /// <summary>
    /// Camera offset from the character on the X and Z axes; height is the absolute world Y.
    /// </summary>
    public float xOffset = 7.57f;
    public float zOffset = 5.54f;
    public float height = 10f;
    public Vector3 rot = new Vector3(61.62001f, -86.99991f, 12.79986f);

    private GameObject camObjCache = null;
    public GameObject camObj
    {
        get
        {
            // Uses Unity's overloaded null check, so a destroyed camera object is fetched again
            // from GameManager.orbit.
            if (camObjCache != null)
            {
                return camObjCache;
            }
            camObjCache = GameManager.orbit.gameObject;
            return camObjCache;
        }
    }

    public GameObject mainChrObj
    {
        get
        {
            // Looked up again on every access; null when there is no player manager or it lacks a
            // CharacterSystem.
            PlayerManager player = MainUI.Instance.playerManager;
            if (player != null && player.GetComponent<CharacterSystem>())
            {
                return player.gameObject;
            }
            return null;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Entered only from the inspector context menu; nothing else here sets bInNavTest.
    /// </summary>
    [ContextMenu("IntoNavTest")]
    void IntoNav()
    {
        var ogo = camObj.GetComponent<OrbitGameObject>();
        ogo.bNavTestMode = true;
        bInNavTest = true;

        ogo.transform.rotation = Quaternion.Euler(rot);
        var posDest = new Vector3(mainChrObj.transform.position.x + xOffset, height, mainChrObj.transform.position.z + zOffset);
        ogo.transform.position = posDest;
    }

    // Update is called once per frame
    protected void Update () 
    {
        if (bInNavTest && mainChrObj)
        {
            Vector3? nxtNavPos = mainChrObj.GetComponent<NavCtrl>().nxtNavPos;
            if (nxtNavPos != null)
            {
                if (nxtPosSignEff == null)
                {
                    // One marker is created and then moved each frame. It is destroyed once
                    // NavCtrl reports no next position.
                    nxtPosSignEff = Instantiate(nxtPosSign, nxtNavPos.Value, Quaternion.identity);
                }
                else
                {
                    nxtPosSignEff.transform.position = nxtNavPos.Value;
                }
            }
            else if (nxtPosSignEff)
            {
                Destroy(nxtPosSignEff);
                nxtPosSignEff = null;
            }
        }

        if (bInNavTest && camObj && mainChrObj)
        {
            var posDest = new Vector3(
                mainChrObj.transform.position.x + xOffset,height, 
                mainChrObj.transform.position.z + zOffset);

            // Lerps 10 times deltaTime per frame, which is about one sixth of the remaining
            // distance at 60 fps.
            camObj.transform.position = Vector3.Lerp(camObj.transform.position, posDest, 10.0f * Time.deltaTime);
        }

        Vector3 pos;
        if (bInNavTest && (Input.GetButton("Fire5") ) 
            && FindWaypointPosition(Input.mousePosition, out pos))
        {
            Vector3 dispPos;
            // The clicked point is snapped to the navigation mesh; navigation starts only when
            // that succeeds.
            bool bNavFind = mainChrObj.GetComponent<NavCtrl>().GetPosInNav(pos , out dispPos);
            if (bNavFind)
            {
                mainChrObj.GetComponent<NavCtrl>().BeginNav(dispPos);
            }
            
            // The raw click marker is always placed, while the snapped marker shows only for a
            // successful snap.
            if (roadSignEff == null)
            {
                roadSignEff = Instantiate(roadSign, pos, Quaternion.identity);
            }
            else
            {
                roadSignEff.transform.position = pos;
            }

            if (bNavFind)
            {
                if (navRoadSignEff == null)
                {
                    navRoadSignEff = Instantiate(navRoadSign, dispPos, Quaternion.identity);
                }
                else
                {
                    navRoadSignEff.transform.position = dispPos;
                }
            }
            else if (navRoadSignEff != null)
            {
                Destroy(navRoadSignEff);
                navRoadSignEff = null;
            }
        }
    }

    public static bool FindWaypointPosition(Vector2 mousePos, out Vector3 pos)
    {
        Camera cam = Camera.main;
        Ray ray = cam.ScreenPointToRay(mousePos);
        // Collects every hit along the ray so ground can be found behind other colliders.
        RaycastHit[] hits = Physics.RaycastAll(ray,float.MaxValue);

        if (hits.Length == 0)
        {
            pos = Vector3.zero;
            return false;
        }
        // 按距离从小到大排序  
        System.Array.Sort(hits, (RaycastHit x, RaycastHit y) =>
        {
            return x.distance.CompareTo(y.distance);
        });

        // 遍歷所有被砸中的碰撞器，挑选出距離最进的并且Tag为GroundCol
        float minDistance = float.MaxValue;
        Vector3 WSPos = Vector3.zero;

        foreach (var hit in hits)
        {
            var collider = hit.collider;
            // Only colliders tagged "GroundCol" count as a waypoint surface.
            if (hit.collider.gameObject.tag != "GroundCol")
            {
                continue;
            }

            if (hit.distance < minDistance)
            {
                minDistance = hit.distance;
                WSPos = hit.point;
            }
        }

        pos = WSPos;
        // False when no ground-tagged collider was hit, and pos is then zero.
        return minDistance < float.MaxValue;
    }
}

public class AvatarInfoDesc
{
    public string name;
    public int level;
    public int idx;  //一个临时属性 并不适存在与本地，仅结算传参调用
}

public class AvatarInfoManager
{
    private List<AvatarInfoDesc> mAvatarList = new List<AvatarInfoDesc>();

    public AvatarInfoManager()
    {
        Init();
    }

    private void Init()
    {
        FillAvatarList();
    }

    private void FillAvatarList()
    {
        AvatarInfoDesc desc = new AvatarInfoDesc();
        desc.name = GlobalInfoManager.defaultAvatarName;
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run reads level 0 and index
        // 0.
        desc.level = PlayerPrefs.GetInt("LEVEL_" + desc.name);
        desc.idx = PlayerPrefs.GetInt("MODELINDEX_" + desc.name);

        if (desc.level <= 0)
        {
            // Writes 0 for missing or negative values so the keys exist afterwards; desc keeps the
            // value that was read.
            PlayerPrefs.SetInt("LEVEL_" + desc.name, 0);
        }

        if (desc.idx <= 0) //给每个人一定的初始换皮
        {
            PlayerPrefs.SetInt("MODELINDEX_" + desc.name, 0);
        }

        mAvatarList.Add(desc);
    }

    public AvatarInfoDesc GetHeadAvatarInfo()
    {
        // The list holds one entry, filled in the constructor.
        return mAvatarList[0];
    }
}

[Serializable]
public class SpeedRankDesc
{
	public int rank;
	public float mul;
}

[Serializable]
public class EffDescItem
{
	/// <summary>
	/// Bit flags that combine; OVERRIDE_POS with OVERRIDE_SCALE is 0x05.
	/// </summary>
	[FlagsAttribute]
	public enum OverridePrpFlag
	{
		OVERRIDE_POS 	= 0x01,
		OVERRIDE_ROT 	= 0x02,
		OVERRIDE_SCALE 	= 0x04
	};			
	
	[Header("名称")]
	public string name;

	[Header("特效")]
	[Space(2)] 
	public GameObject eff;
	
	[Header("覆盖")]	
	[Space(2)]	
	[BitMask(typeof(OverridePrpFlag))]
	public OverridePrpFlag flag;
	
	[Header("位置--局部")]
	[Space(2)]
	public Vector3 localPos;
	
	[Header("位置--角度")]
	[Space(2)]	
	public Vector3 localRot;

	[Header("位置--大小")]
	[Space(2)]	
	public Vector3 localScale;

    [Header("特效层级")]
	[Space(2)]	
    public bool bEffLayer = false;	
}

public class CommonParam : SingletonBehaviour<CommonParam> {

	//time---
	[Header("变身特效持续时间")]
	public float changeAvatarEffTime = 3f;	
	[Header("特殊角色攻击特效持续时间")]
	public float attackAvatarEffTime = 1f;	

	[Header("NAV最大转动角度")]
	public float maxNavAngle = 30f;	

	//speed
	[Header("速度档次表")]
	[Space(10)]	
	public List<SpeedRankDesc> speedRankList = new List<SpeedRankDesc>();

	[Header("互斥曲线表")]
	[Space(10)]	
	public AnimationCurve evadeAnimCurve = new AnimationCurve();

	[Header("特效表")]
	[Space(10)]	
	public List<EffDescItem> effList = new List<EffDescItem>();

    public override void Awake()
    {
        base.Awake();

        DontDestroyOnLoad(gameObject);
    }    
	
	//get speed mul--------------------------
	public float? GetSpeedMul(int rank)
	{
		// First entry with a matching rank wins; null when no entry has that rank.
		foreach(var v in speedRankList)
		{
			if (v.rank == rank)
				return v.mul;
		}
		return null;
	}

    //change eff layer
    public void ChangeAllChildLayer(GameObject go, int layerNum)
    {
        go.layer = layerNum;
        // Recursion walks the whole hierarchy depth-first, so every descendant gets the layer.
        for( int i=0; i<go.transform.childCount; i++)
        {
            ChangeAllChildLayer( go.transform.GetChild(i).gameObject, layerNum);
        }
    }

	//create eff
	public GameObject GenEff(string name, Transform refTrans = null, bool isEff = true)
	{
		// First entry with a matching name wins; null when no entry has that name.
		foreach(var v in effList)
		{
			if (v.name == name)
			{
				var eff = GameObject.Instantiate(v.eff);

                if (isEff && v.bEffLayer)
                {
                    ChangeAllChildLayer( eff, LayerMask.NameToLayer("EFF"));
                }
				
				// Parenting comes before the local values are set, so position, rotation and scale
				// are relative to refTrans, or to the world when it is null.
				eff.transform.parent = refTrans;
				//override scale
				if ((v.flag & EffDescItem.OverridePrpFlag.OVERRIDE_SCALE) != 0)
				{
					//only use scale for particle system
					var particleSystems = eff.GetComponentsInChildren<ParticleSystem>();
					// Objects without particle systems are scaled directly; particle effects get a
					// ParticleScale component that uses only the X of localScale.
					if (particleSystems == null || particleSystems.Length <= 0)
					{
						eff.transform.localScale = v.localScale;
					}
					else
					{
						var tempParticleScale = eff.AddComponent<ParticleScale>();
						tempParticleScale.ScaleSize = v.localScale.x;
					}
				}
				
				//default pos & rot
				eff.transform.localPosition = Vector3.zero;
				eff.transform.localRotation = Quaternion.Euler(Vector3.zero);				
				
				//override
				if ((v.flag & EffDescItem.OverridePrpFlag.OVERRIDE_POS) != 0)
				{
					eff.transform.localPosition = v.localPos;
				}
				
				if ((v.flag & EffDescItem.OverridePrpFlag.OVERRIDE_ROT) != 0)
				{
					eff.transform.localRotation = Quaternion.Euler(v.localRot);
				}
		
				return eff;
			}
		}

		return null;
	}
}

public class EntityManager : Singleton<EntityManager>
{
    public Dictionary<string, GameObject> allEntity = new Dictionary<string, GameObject>();

    public void AddEntity(string key, GameObject entity)
    {
        // A duplicate key is ignored and the first object stays registered.
        if (!allEntity.ContainsKey(key))
        {
            allEntity.Add(key,entity);
        }
    }

    public void DelEntity(string key)
    {
        if (allEntity.ContainsKey(key))
        {
            allEntity.Remove(key);
        }
    }

    public GameObject GetEntity(string key)
    {
        if (allEntity.ContainsKey(key))
        {
            return allEntity[key];
        }
        // Null for an unknown key.
        return null;
    }
}

public class FleePoint : MonoBehaviour 
{
	public Vector3 Point
	{
        get
        {
            Vector3 pos = transform.position;
            NavMeshHit hit = new NavMeshHit();
            // Snaps to the nearest navigation-mesh point within 1 unit on any area, since -1 sets
            // all mask bits. Without a match, the raw position is returned.
            if (NavMesh.SamplePosition(pos, out hit, 1f, -1))
            {
                pos = hit.position;
            }
            return pos;
        }
	}
 
	private void OnDrawGizmos()
	{
		Gizmos.DrawSphere(transform.position,0.3f);
	}
}

//玩家相关持久化信息
public class GlobalInfoManager
{
    /// <summary>
    /// Name used as the suffix of the PlayerPrefs keys read in AvatarInfoManager.
    /// </summary>
    public static string defaultAvatarName = "Player";//玩家默认头像

}
