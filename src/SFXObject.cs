/*
 * Serializable settings for one effect slot in SFXConfig: its prefab, loop flag, and scale, offset
 * and rotation values.
 */
using UnityEngine;
using System;

[Serializable]
public class SFXObject
{
    [SerializeField]
    public GameObject m_SFXPrefab;
    [SerializeField]
    public Boolean m_isLoop;
    [SerializeField]
    public Vector3 m_scale = new Vector3(1, 1, 1);
    [SerializeField]
    public Vector3 m_offset = Vector3.zero;
    [SerializeField]
    public Vector3 m_rotation = Vector3.zero;
}
