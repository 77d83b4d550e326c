/*
 * Holds per-level visual settings (textures, colours, light and model size) set in the inspector,
 * and looks up the entry for a given level.
 */
using UnityEngine;

[System.Serializable]
public class LevelEffect
{
    [SerializeField]
    public int m_level;
    [SerializeField]
    public Texture2D m_hpTex;
    [SerializeField]
    public Texture2D m_medal;
    [SerializeField]
    public Color m_lightColor;
    [SerializeField]
    public Color m_hpBarColor;
    [SerializeField]
    public Texture2D m_starTex;
    [SerializeField]
    public float m_lightRange = 10f;
    [SerializeField]
    public float m_lightintensity = 4f;
    [SerializeField]
    public float m_modelSize = 2f;
}

public class LevelEffectConfig : MonoBehaviour
{
    [SerializeField]
    public LevelEffect[] m_levelEffects;

    //找不到对应等级时返回最后一个
    public LevelEffect GetLevelEffect(int _level)
    {
        // Scans in array order, so with duplicate m_level values the first match wins; an empty
        // array makes the fallback index -1 and throws.
        for (int i = 0; i < m_levelEffects.Length; i++)
        {
            if (m_levelEffects[i].m_level == _level)
            {
                return m_levelEffects[i];
            }
        }
        return m_levelEffects[m_levelEffects.Length - 1];
    }
}
