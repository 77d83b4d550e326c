/*
 * Runs a tree that drops candy after characters stand in its zone long enough, driven by enter and
 * exit calls from a separate trigger component. OccupyEnter and OccupyExit keep a count of
 * occupants and the latest occupant's name. Update fills curValue toward 1 while anyone is inside,
 * drains it otherwise, and mirrors it onto the progress sprite. Reaching 1 drops the items, plays
 * the tween and starts a cooldown measured by recoverValue, after which Update restores the tree.
 * Start and OnDestroy register and unregister the tree with ComestibleManager.
 */
using UnityEngine;
using NorriLia;


public class CandyBox : MonoBehaviour
{
    public int CandyCount = 3;
    public float Speed = 0.1f;
    public float RecoverTime = 60;

    public UIPlayTween treeShake;
    public TweenRotation treeTween;

    public GameObject ItemDropAfterDead;

    public UISprite progress;

    public GameObject Normal;
    public GameObject Candy;
    public UIPlayTween playTween;
    public GameObject OccupyBg;
    public Transform center;

    /// <summary>
    /// Seconds elapsed in the cooldown; starting at 1000 makes the tree usable at once for any
    /// RecoverTime up to that value.
    /// </summary>
    private float recoverValue = 1000;
    /// <summary>
    /// Number of occupants inside; clamped at zero on exit and reset to zero when candy drops.
    /// </summary>
    private int occupyCount = 0;
    private string occupyName = string.Empty;

    private float curValue = 0;
    private bool isLoading = false;

    /// <summary>
    /// True only when idle: not cooling down, progress fully drained, and the cooldown time
    /// reached.
    /// </summary>
    public bool ableEnter()
    {
        return !isLoading && curValue <= 0 && recoverValue >= RecoverTime;
    }

    /// <summary>
    /// Holds only while someone is inside and the name matches the most recent occupant, since each
    /// enter overwrites occupyName and any exit clears it.
    /// </summary>
    public bool isOccupyByMe(string name)
    {
        return occupyCount >= 1  && name == occupyName;
    }

    public bool isOccupyed()
    {
        return occupyName != string.Empty;
    }

    /// <summary>
    /// Every entrant is counted, but the background, name, hint, shake and sound only happen when
    /// OccupyBg is assigned; IsAI and m_name come from the collider's CharacterCast.
    /// </summary>
    public void OccupyEnter(Collider _collider)
    {
        occupyCount++;
        if (OccupyBg)
        {
            if (!OccupyBg.activeInHierarchy)
            {
                OccupyBg.SetActive(true);
            }
            bool isAI = _collider.GetComponent<CharacterCast>().IsAI;
            occupyName = _collider.GetComponent<CharacterCast>().m_name;
            // The hint bubble is shown once, to the first non-AI entrant, guarded by the shared
            // Const.Inst.showTreeInfo flag.
            if (!Const.Inst.showTreeInfo && !isAI)
            {
                _collider.GetComponent<CharacterHUD>().SetBubbleInfo("稍等一会，树上的糖果会掉落下来!");
                Const.Inst.showTreeInfo = true;
            }
            treeTween.enabled = true;
            if (!isAI)
            {
                AudioController.Play("tree");
            }
        }
    }

    public void OccupyExit(Collider _collider)
    {
        // Clamps the count at zero and clears the name whoever leaves; the shake always stops,
        // tree audio only for non-AI characters.
        occupyCount--;
        occupyCount = occupyCount >= 0 ? occupyCount : 0;
        occupyName = string.Empty;
        if (OccupyBg)
        {
            if (OccupyBg.activeInHierarchy)
            {
                OccupyBg.SetActive(false);
            }
        }
        treeTween.enabled = false;
        bool isAI = _collider.GetComponent<CharacterCast>().IsAI;
        if (!isAI)
        {
            AudioController.Stop("tree");
        }
    }

    void Update()
    {
        if (!isLoading)
        {
            if (occupyCount > 0)
            {
                // With Speed 0.1 the bar fills from 0 to 1 in 10 seconds of continuous occupancy.
                curValue += Time.deltaTime * Speed;
                if (curValue >= 1)
                {
                    // Completion: clamp, start the cooldown, drop the occupant count so the next
                    // round needs fresh entries, hide the candy and spawn the items.
                    curValue = 1;
                    recoverValue = 0;
                    isLoading = true;
                    occupyCount = 0;
                    playTween.Play(true);
                    if (Candy.activeInHierarchy)
                    {
                        Candy.SetActive(false);
                    }
                    occupyName = string.Empty;
                    DropItem();
                }
            }
            else
            {
                // Nobody inside: progress drains at the same rate and is clamped at zero.
                curValue -= Time.deltaTime * Speed;
                curValue = curValue <= 0 ? 0 : curValue;
            }
            if (progress.fillAmount != curValue)
            {
                progress.fillAmount = curValue;
            }
        }
        else
        {
            // recoverValue counts real seconds, so RecoverTime 60 means one minute before Normal
            // and Candy reappear and the tween plays back.
            recoverValue += Time.deltaTime;
            if (recoverValue >= RecoverTime)
            {
                curValue = 0;
                isLoading = false;
                playTween.Play(false);
                if (!Normal.activeInHierarchy)
                {
                    Normal.SetActive(true);
                }
                if (!Candy.activeInHierarchy)
                {
                    Candy.SetActive(true);
                }
            }
        }
    }

    // 动画播放完毕之后清理
    public void OnAnimFinish()
    {
        // Normal is hidden only if the animation ends during cooldown; Update reactivates it when
        // the cooldown ends.
        if (isLoading)
        {
            if (Normal.activeInHierarchy)
            {
                Normal.SetActive(false);
            }
        }

        if (OccupyBg)
        {
            if (OccupyBg.activeInHierarchy)
            {
                OccupyBg.SetActive(false);
            }
        }

        // Progress resets here, but the sprite shows it only after cooldown because Update skips
        // the sprite while loading.
        curValue = 0;
        treeTween.enabled = false;
        AudioController.Stop("tree");
    }

    private BetterList<GameObject> items = new BetterList<GameObject>();
    /// <summary>
    /// Spawns CandyCount pooled copies two units above the tree and keeps them in items; nothing
    /// spawns if no prefab is set.
    /// </summary>
    private void DropItem()
    {
        if (ItemDropAfterDead)
        {
            for (int i = 0; i < CandyCount; ++i)
            {
                GameObject item = ObjectPool.Instance.GetGameObject(ItemDropAfterDead, gameObject.transform.position + Vector3.up * 2, gameObject.transform.rotation, false);
                items.Add(item);
            }
        }
    }

    private void releaseObject()
    {
        for (int i = 0; i < items.size; ++i)
        {
            ObjectPool.Instance.ReleaseGameObject(items[i], false);
        }
        items.Clear();
    }

    void Start()
    {
        // Paired with RemoveTree in OnDestroy, keeping registration in step with the tree's
        // lifetime.
        SingletonBehaviour<ComestibleManager>.GetInst().AddTree(this);
    }

    private void OnDestroy()
    {
        SingletonBehaviour<ComestibleManager>.GetInst().RemoveTree(this);
    }
}
