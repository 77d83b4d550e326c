/*
 * Runs one candy-carrying plane from launch to release. init resets per-flight state, takes the
 * call cost from the target's inventory and starts the flight. After fly_time, PlaneArrive sets
 * isBegin, which lets Update start working. Update then moves candy from the target's Money into
 * PlaneMgr once per upload interval while the target stays within Radius of where it stood at
 * launch. The plane goes back when the target is gone, stays out of range too long, stays past
 * stayTime or runs out of candy. ReturnPlane then detaches from the target, flies the plane back
 * and pools it.
 */
using System.Linq;
using UnityEngine;
using Lit.Unity;
using NorriLia;

public class PlaneController : LitBehaviour
{
    public float fly_time = 2; //飞机飞行耗时
    /// <summary>
    /// Only time spent inside Radius counts toward this limit, because curStayTime grows only in
    /// the in-range branch of Update.
    /// </summary>
    private float stayTime = 60; // 飞机停留时间
    public float uploadInterval = 1f; //每uploadInterval秒上传一次
    private bool isBegin = false;

    // 上传的糖果数目 c = int(PerUpload_factor * count)
    public float PerUpload_factor = 0.1F;
    //飞机会停留在以下列参数为条件的区域：目标与其初始位置的水平距离小于Radius米
    public float Radius = 4F;
    // 被搬运目标出圈后  倒计时
    public float maxOutTime = 10F;
    public float circelInitHeight = 3f;
    public Vector3 initRelativePos = new Vector3(0, -40, 0); // 飞机出发时的相对位置
    public Vector3 targetRelativePos = Vector3.zero; // 飞机到达时的相对位置
    public Vector3 candyPosOffset = Vector3.zero; //糖果出现的偏移位置
    private Vector3 targetInitPos = Vector3.zero;
    private float curStayTime = 0; // 当前停留时间
    private float curOutTime = 0; // 当前出圈时间
    private float curUploadInterval; // 当前上传时间
    public GameObject target; // 搬运目标
    private CharacterInventory ci;
    private GameObject circel; // 跑道

    private GameObject uiInfo;
    private UILabel l_amount, l_time;
    // 飞机返回时
    public Lit.Unity._D_Void OnPlaneReturn;
    private Coroutine arrival; // 飞机到达
    private int PerUploadCount { get { return perUploadCount; } }
    /// <summary>
    /// Fixed once in init, so every upload moves the same amount instead of shrinking as Money
    /// falls.
    /// </summary>
    private int perUploadCount;
    private Vector3 amountOldLocalScale = Vector3.one;
    // Use this for initialization
    void Start()
    {
        uiInfo = transform.Find("HUD").gameObject;
        l_amount = uiInfo.transform.Find("l_amount").GetComponent<UILabel>();
        amountOldLocalScale = l_amount.transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs until PlaneArrive sets isBegin, and ReturnPlane clears it again.
        if (!this.isBegin) return;
        UpdateUI();
        // isEnoughCandy fetches ci from the target, so it must come after the null check; the ||
        // chain stops at the first true condition, so a destroyed target never reaches
        // GetComponent.
        if (target == null || curOutTime > maxOutTime || curStayTime > this.stayTime ||
        !isEnoughCandy())
        {
            ReturnPlane();
            return;
        }
        if (OutRange())
        {
            // While the target is out of range, the stay and upload timers pause and only
            // curOutTime grows; it resets to zero as soon as the target is back inside Radius.
            curOutTime += Time.deltaTime;
        }
        else
        {
            curOutTime = 0;
            curUploadInterval += Time.deltaTime;
            curStayTime += Time.deltaTime;
            if (curUploadInterval > uploadInterval) // every one sencond
            {
                // Resetting to zero rather than subtracting the interval drops the overshoot, so
                // at low frame rates uploads come slightly less often than once per
                // uploadInterval.
                curUploadInterval = 0;
                UploadCandys();
                UpdateUIInfo();
            }
            ci.lastCallPlanTime = Time.time;
        }
    }

    // 已糖果为中心展示数量闪动和时间
    private void UpdateUIInfo()
    {
        l_time.text = ConvertTime(this.curStayTime);
        l_amount.text = GetCollectAmountDesc();
        // iTween.Defaults is shared by all tweens, so each tween in this class sets isLocal just
        // before it starts: local for this label pulse, world space for the plane and candy moves.
        iTween.Defaults.isLocal = true;
        // The resting scale is restored first so an unfinished pulse does not become the base of
        // the next one; the label then shrinks from 1.5 times that size over 0.2 seconds.
        l_amount.transform.localScale = amountOldLocalScale;
        iTween.ScaleFrom(l_amount.gameObject, l_amount.transform.localScale * 1.5F, 0.2F);
    }

    // 时刻朝向相机
    private void UpdateUI()
    {
        if(uiInfo!=null)
        uiInfo.transform.rotation = Camera.main.transform.rotation;
    }

    private string GetCollectAmountDesc()
    {
        return PlaneMgr.Inst.GetCandyCount(target).ToString();
    }

    // 计时器改变
    private string ConvertTime(float curStayTime)
    {
        // Truncates to whole seconds and pads with zeros: 75.8 becomes 75, giving min 1 and
        // remainder 15, so "01:15"; 605 gives "10:05" and 9 gives "00:09".
        int seconds = (int)curStayTime;
        string res = string.Empty;
        if (seconds < 60)
        {
            res = seconds < 10 ? "00:0" + seconds : "00:" + seconds;
        }
        else
        {
            int min = seconds / 60;
            if (min < 10)
            {
                if (seconds % 60 < 10)
                {
                    res = "0" + min + ":0" + seconds % 60;
                } else {
                     res = "0" + min + ":" + seconds % 60;
                }
            }
            else
            {
                 if (seconds % 60 < 10)
                {
                    res = min + ":0" + (seconds % 60);
                } else {
                     res = min + ":" + (seconds % 60);
                }
            }
        }
        return res;
    }

    // 搬运一次糖果
    private void UploadCandys()
    {
        // Clamped to the remaining Money, so with PerUploadCount 12 and Money 5, add is 5; Money
        // falls to 0 and the next Update returns the plane through isEnoughCandy.
        int add = Mathf.Min(this.ci.Money, PerUploadCount);
        this.ci.Money -= add;
        PlaneMgr.Inst.AddCandy(this.target, add);
        PlayCandyFlyAnim();
    }

    // 糖果播放
    private void PlayCandyFlyAnim()
    {
        GameObject sample = MainUI.Instance.candy_prefab;
        // The candy starts one unit above the target's backpack and flies to the plane in 0.8
        // seconds; it is hidden and pooled 0.1 seconds after that tween should end.
        Vector3 startPos = this.target.GetComponent<CharacterHUD>().backpack.transform.position;
        startPos.y += 1;
        GameObject candy = ObjectPool.Instance.GetGameObject(sample, startPos, target.transform.rotation);
        iTween.Defaults.isLocal = false;
        iTween.MoveTo(candy, transform.position, 0.8F);
        WaitFor(0.9F, delegate()
        {
            candy.SetActive(false);
            ObjectPool.Instance.ReleaseGameObject(candy);
        });
    }

    // 判断是否糖果小于0
    private bool isEnoughCandy()
    {
        // Reassigns ci as a side effect, so uploads and the timestamp in Update use the inventory
        // fetched this frame.
        this.ci = this.target.GetComponent<CharacterInventory>();
        return this.ci.Money > 0;
    }

    // 判断是否超出范围
    private bool OutRange()
    {
        // targetInitPos is captured once in init, so the circle stays where the target stood at
        // launch even while the target walks around.
        float distance = Vector3.Distance(target.transform.position, targetInitPos);
        return distance > this.Radius;
    }

    // 创建飞机
    public PlaneController init(GameObject target)
    {
        if (!this.gameObject.activeSelf)
        {
            // Release leaves a pooled plane inactive, so it is switched back on here.
            this.gameObject.SetActive(true);
        }
        circel = transform.Find("CandyBox").gameObject;
        ci = target.GetComponent<CharacterInventory>();
        // The call cost is taken before perUploadCount is worked out, so each upload is a share of
        // what remains; with Money 150, cost 27 and factor 0.1, Money becomes 123 and
        // perUploadCount is Round(12.3) = 12.
        ci.Money -= ci.Cal_Consume();
        perUploadCount = (int)Mathf.Round(ci.Money * PerUpload_factor);
        // Every per-flight field is reset because pooled planes reuse this component; clearing
        // OnPlaneReturn keeps a previous flight's listener from being called.
        isBegin = false;
        OnPlaneReturn = null;
        curOutTime = 0;
        curStayTime = 0;
        curUploadInterval = 0;
        targetInitPos = target.transform.position;
        this.target = target;
        uiInfo = this.transform.Find("HUD").gameObject;
        uiInfo.transform.parent = transform;
        uiInfo.transform.localScale = new Vector3(0.001F, 0.001F, 0.001F);
        l_amount = uiInfo.transform.Find("l_amount").GetComponent<UILabel>();
        l_time = uiInfo.transform.Find("l_time").GetComponent<UILabel>();
        // RankCtrl reads this flag to turn a rank row's particles on, and ReturnPlane clears it.
        target.GetComponent<CharacterStatus>().isMovingCandy = true;
        this.Show();
        // The delay equals the MoveTo duration in Show, so uploads start when the plane reaches
        // its destination.
        arrival = WaitFor(fly_time, delegate()
        {
            PlaneArrive();
        });
        return this;
    }

    // 飞机飞到区域时
    private void PlaneArrive()
    {
        this.isBegin = true;
        // The sound and the hint bubble are for non-AI characters only; the Const flag makes the
        // hint appear once in total, not once per plane.
        if (!ci.characterSystem.cast.IsAI)
        {
            AudioController.Play("Feiji");
            if (!Const.Inst.showPlaneInfo)
            {
                Const.Inst.showPlaneInfo = true;
                ci.GetComponent<CharacterHUD>().SetBubbleInfo("运走的糖果不会掉落，背包也会变轻哦！");
            }
        }
    }

    //回收飞机
    public void ReturnPlane()
    {
        // A plane sent back during its flight does not arrive any more.
        StopCoroutine(arrival);
        if (target != null && target.GetComponent<CharacterStatus> () != null) {
            target.GetComponent<CharacterStatus> ().isMovingCandy = false;
        }
        if(!ci.characterSystem.cast.IsAI) {
            AudioController.Stop("Feiji");
        }

        if(circel != null) {
            circel.SetActive(false);
        }
        if (uiInfo != null) {
            uiInfo.SetActive(false);
        }
        isBegin = false;
        // After this, GetTotalTime reads the null ci as nothing left.
        target = null;
        ci = null;
        // FlyBack starts one second after the return and lasts fly_time, so the release at
        // fly_time + 1 comes at the end of that flight.
        WaitFor(1F, FlyBack);
        if (OnPlaneReturn != null)
        {
            OnPlaneReturn();
        }
        WaitFor(fly_time + 1f, delegate ()
        {
            Release();
        });
    }

    private void Release()
    {
        // init switches the object on again when the pool hands the plane out.
        this.gameObject.SetActive(false);
        ObjectPool.Instance.ReleaseGameObject(this.gameObject);
    }

    // 飞机出发
    private void Show()
    {
        // The plane starts at initRelativePos from the target's launch spot (40 units below by
        // default) and flies to targetRelativePos from it; the default zero offset lands it on the
        // spot itself.
        transform.position = targetInitPos + initRelativePos;
        Vector3 destination = targetInitPos + targetRelativePos;
        iTween.Defaults.isLocal = false;
        iTween.MoveTo(this.gameObject, destination, fly_time);
        // At 60% of the flight, the runway circle and HUD appear, or the plane is sent back if the
        // target has been lost.
        WaitFor(fly_time * 0.6F, delegate()
        {
            if (target == null)
            {
                ReturnPlane();
            }
            else
            {
                InitCircel();
            }
        });
    }

    // 创建跑道
    private void InitCircel()
    {
        if (circel == null)
        {
            return;
        }
        circel.transform.localPosition = new Vector3(-0.35F, -0.5F, 0);
        UpdateUI();
        UpdateUIInfo();
        uiInfo.SetActive(true);
        circel.SetActive(true);
        UIUitls.ShowDialog(circel,true,1F);
    }

     // 飞机返回
     private void FlyBack()
    {
        // Returns to the same relative start point that Show used.
        Vector3 destination = targetInitPos + initRelativePos;
        iTween.Defaults.isLocal = false;
        iTween.MoveTo(this.gameObject, destination, fly_time);
    }

    /// <summary>
    /// The float cast keeps the division from truncating; with uploadInterval 1, Money 25 and
    /// PerUploadCount 12, the result is 1 * Ceil(25 / 12) = 3 seconds.
    /// </summary>
    public float GetTotalTime()
    {
        // One upload of PerUploadCount candy per upload interval; nothing is left once the plane
        // has returned.
        return ci == null ? 0 : this.uploadInterval * Mathf.Ceil((float)ci.Money / PerUploadCount);
    }
}
