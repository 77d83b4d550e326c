/*
 * Runs the base singleton Awake, then sets up managers: it creates an AvatarInfoManager kept in a
 * public field and touches the EntityManager and BuffMgr instances.
 */
using UnityEngine;
using NorriLia;

public class MainLoop : SingletonBehaviour<MainLoop>
{
    public AvatarInfoManager avatarInfoManager;
    public override void Awake()
    {
        // Base setup runs before the managers are built.
        base.Awake();
        Init();
    }

    void Init()
    {
        InitManagers();
    }
    void InitManagers()
    {

        avatarInfoManager = new AvatarInfoManager();
        // 实体管理器初始化
        EntityManager.GetInst().Touch();
        // 所有BUFF通用初始化
        BuffMgr.GetInst().Touch();
    }
}
