/*
 * Holds one leaderboard entry that CharacterArray creates and refreshes. Score reads the live
 * candy total from PlaneMgr when an instance exists and otherwise falls back to the cached
 * m_killCount. CompareByScore sorts by Score in descending order, then by name in descending
 * order, with nulls last. CompareTo orders by the cached m_killCount instead.
 */
using System;

public class CharacterRank : IComparable
{
    public string m_name = string.Empty;
    public int m_killCount;
    public bool IsAI;
    /// <summary>
    /// Holds the 0-based list position, written by CharacterArray's lookups.
    /// </summary>
    public int rank;
    public int level;
    public CharacterCast target;

    public int Score
    {
        get
        {
            if(PlaneMgr.Inst!=null)
            {
                // This is queried on every read, so one sort calls PlaneMgr twice per comparison.
                return PlaneMgr.Inst.GetAllCandy(m_name);
            }
            return m_killCount;
        }
    }

    public int CompareTo(System.Object obj)
    {
        int result = 0;
        try
        {
            CharacterRank temp = ((CharacterRank)obj);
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

    public static int CompareByScore(CharacterRank x, CharacterRank y)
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
                // Score 8 against 5 gives 8.CompareTo(5) = 1 when y holds 8, so the higher score
                // sorts first.
                int retval = y.Score.CompareTo(x.Score);

                if (retval == 0)
                {
                    retval = y.m_name.CompareTo(x.m_name);
                }
                return retval;
            }
        }
    }
}
