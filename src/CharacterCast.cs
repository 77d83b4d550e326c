/*
 * Registers a character with CharacterArray on Awake and unregisters it on destroy. It carries the
 * name and kill count used for sorting and ranking. AI casts get their name through BindCreator,
 * while player casts take theirs from CharacterStatus. Update calls ResetScore every frame, so the
 * kill count and rank entry track PlaneMgr's candy total. For AI casts with a creator, Start and
 * OnDestroy set the creator's m_exist flag.
 */
using System;
using UnityEngine;

public class CharacterCast : MonoBehaviour, IComparable
{
    public GameObject m_object;
    public int m_killCount;
    public string m_name = string.Empty;
    private string AIName = string.Empty;
    public GameObject m_trail;
    public bool IsAI;

    private AICreator m_creator;

    [HideInInspector]
    public CharacterSystem character;

    void Awake()
    {
        m_object = gameObject;
        if (IsAI)
        {
            // AIName is set in BindCreator alone, so an AI cast's name is empty until BindCreator
            // runs.
            m_name = AIName;
        }
        else
        {
            m_name = GetComponent<CharacterStatus>().Name;
        }
        character = GetComponent<CharacterSystem>();
        CharacterArray.AddCharacterCast(this);        
    }

    void Start()
    {
        // m_creator is set when BindCreator runs, so the creator is flagged when binding happens
        // before Start.
        if(IsAI && m_creator)
        {
            m_creator.m_exist = true;
        }
    }

    void OnDestroy()
    {
        if (IsAI && m_creator)
        {
            m_creator.m_exist = false;
        }
        CharacterArray.RemoveCharacterCast(this);
    }

    /// <summary>
    /// 供AICreator调用绑定AItype ID和Name
    /// </summary>
    /// <param name="_creator"></param>
    /// <param name="_aiName"></param>
    public void BindCreator(AICreator _creator, string _aiName)
    {
        if(IsAI)
        {
            m_creator = _creator;
        }

        // The name is set for any cast, but the creator is stored for AI casts alone.
        m_name = AIName = _aiName;
        var rank = CharacterArray.GetRankInfo(_aiName);
        if(rank!=null)
        {
            m_killCount = PlaneMgr.Inst.GetAllCandy(_aiName);
        }        
        // Creates or refreshes the rank entry under the newly bound name.
        CharacterArray.ResetScore(this);
    }

    void Update()
    {
        CharacterArray.ResetScore(this);
    }

    public int CompareTo(System.Object obj)
    {
        int result = 0;
        try
        {
            CharacterCast temp = ((CharacterCast)obj);
            // Orders casts by kill count in descending order, so the larger count sorts first.
            if (m_killCount < temp.m_killCount)
                result = 1;
            else if (m_killCount > temp.m_killCount)
                result = -1;
        }
        catch (Exception ex)
        {
            throw new Exception("比较异常", ex.InnerException);
        }
        return result;
    }

    public static int CompareByScore(CharacterCast x, CharacterCast y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            if (y == null)
            {
                return -1;
            }
            else
            {
                // Arguments are swapped to sort in descending order. For example, x with 3 kills
                // and y with 5 gives 5.CompareTo(3) = 1, so y comes before x.
                int retval = y.m_killCount.CompareTo(x.m_killCount);

                if (retval == 0)
                {
                    retval = y.m_name.CompareTo(x.m_name);
                }
                return retval;
            }
        }
    }
}
