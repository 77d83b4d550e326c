/*
 * Places a hint panel with name and content labels and an arrow on one corner. Enabling hides
 * every arrow; ShowHint activates the matching arrow, offsets the position by its size, then sets
 * the labels and position.
 */
using UnityEngine;
using System.Collections.Generic;

public enum HintCornerAzimuth
{
    LeftUp = 0,
    DownLeft = 1,
}

[System.Serializable]
public class HintCornerArgs
{
    public UISprite arrow;
    public HintCornerAzimuth azimuth = HintCornerAzimuth.DownLeft;
}

public class WeaponHint : MonoBehaviour
{
    public List<HintCornerArgs> m_hints;
    public UISprite m_background;
    public UILabel m_name;
    public UILabel m_content;

    /// <summary>
    /// ShowHint never hides other arrows, so a second corner stays visible until re-enabled.
    /// </summary>
    void OnEnable()
    {
        ResetAzimuthCorner();
    }

    public void ShowHint(HintCornerAzimuth azimuth, Vector3 position, string name, string content)
    {
        UISprite arrow = GetAzimuthCorner(azimuth);
        if (arrow)
        {
            switch (azimuth)
            {
                case HintCornerAzimuth.LeftUp:
                    // A 20-wide arrow moves x from 100 to 120.
                    position.x += arrow.localSize.x;
                    break;
                case HintCornerAzimuth.DownLeft:
                    position.y += arrow.localSize.y;
                    break;
            }

            arrow.gameObject.SetActive(true);
        }

        m_name.text = name;
        m_content.text = content;
        transform.localPosition = position;
    }

    private void ResetAzimuthCorner()
    {
        for (int loop = 0; loop < m_hints.Count; ++loop)
        {
            m_hints[loop].arrow.gameObject.SetActive(false);
        }
    }

    private UISprite GetAzimuthCorner(HintCornerAzimuth azimuth)
    {
        // The first entry with that azimuth wins; null means no offset and no arrow.
        for (int loop = 0; loop < m_hints.Count; ++loop)
        {
            if (m_hints[loop].azimuth == azimuth)
                return m_hints[loop].arrow;
        }

        return null;
    }
}
