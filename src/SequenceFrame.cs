using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 序列帧动画
/// </summary>
public class SequenceFrame : MonoBehaviour
{
    //播放间隔  
    [Range(00,0.3f)]
    public float m_TickTime;
    //已经播放的时间  
    private float m_AllTime;
    //保存图片  
    private List<UISpriteData> m_SpriteDatas;
    private string[] mStrSpriteName;
    //图集下标  
    private uint SpritePos = new uint();
    /// <summary>
    /// Start caches every sprite name in the atlas, so the animation cycles through the whole atlas
    /// in list order.
    /// </summary>
    private void Start()
    {
        //获取图集信息  
        m_SpriteDatas = GetComponent<UISprite>().atlas.spriteList;
        mSpriteScript = this.GetComponent<UISprite>();
        mStrSpriteName = new string[m_SpriteDatas.Count];
        for(int i = 0, j = m_SpriteDatas.Count; i != j; ++i)
        {
            mStrSpriteName[i] = m_SpriteDatas[i].name;
        }
    }
    UISprite mSpriteScript = null;
    //每帧处理  
    void Update()
    {
        // Each Update adds its time to the timer and, once a whole tick has gathered, advances
        // exactly one sprite, never more than one per call.
        if (m_AllTime < m_TickTime)
            m_AllTime += Time.deltaTime;
        else
        {
            //切换下一个  
            SpritePos++;
            //如果到达最大容量值，置0  
            if (SpritePos >= m_SpriteDatas.Count)
                SpritePos = 0;
            mSpriteScript.spriteName = mStrSpriteName[SpritePos];
            //计算剩余的时间  
            m_AllTime += Time.deltaTime - m_TickTime;
        }
    }
}
