/*
 * Fills the game-over leaderboard and clears the in-game HUD whenever this panel is enabled.
 * OnEnable hides the main UI rank panel and writes up to ten rows named Rank1 to Rank10 from the
 * top-ten list. The local "Player" entry is forced into the last slot when it ranks tenth or
 * lower. It then switches off the sibling HUD groups found under the transform three levels up.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Show ranking info in game over info!
/// </summary>
public class ShowRankInfo : MonoBehaviour {

	public Color myInfoColor;

	void OnEnable () {
        MainUI.Instance.m_rank.SetActive(false);  
        MainUI.Instance.isShowRank = false;
        InitRankInfo();
        CloseOtherUI();
    }
	
	void CloseOtherUI() {
		// The HUD groups are looked up as children of the great-grandparent, so this panel must
		// sit exactly three levels below that root.
		Transform root = transform.parent.parent.parent;
		Transform top = root.Find("Top");
		Transform topLeft = root.Find("TopLeft");
		Transform left = root.Find("Left");
		Transform bottomRight = root.Find("BottomRight");
		Transform topRight = root.Find("TopRight");
		top.gameObject.SetActive(false);
		topLeft.gameObject.SetActive(false);
		left.gameObject.SetActive(false);
		bottomRight.gameObject.SetActive(false);
		topRight.gameObject.SetActive(false);
		root.Find("Center").Find("Dead").gameObject.SetActive(false);
	}
	
	// Show Rank Info!
	void InitRankInfo() {

		List<CharacterRank> rankInfo = CharacterArray.GetPrefixRankCast(10);
		string nick = "Player";
		CharacterRank myRank = CharacterArray._GetRankInfo(nick);
		// rank is zero-based, since the icon shows rank + 1, so 9 means tenth place or below; for
		// example, rank 14 takes slot ten and is shown as 15.
		if (myRank.rank >= 9) {
			if (rankInfo.Count >= 10) {
				rankInfo[9] = myRank;
			}
			else {
				rankInfo.Add(myRank);
			}
		}

		for (int i = 0; i < rankInfo.Count; i++) {
			CharacterRank character = rankInfo[i];
			Transform trans = transform.Find("Rank" + (i + 1));
			SetRankInfo(trans, character);
		}

		// SetActive false!
		for (int i = rankInfo.Count + 1; i <= 10; i++) {
			Transform trans = transform.Find("Rank" + (i));
			if (trans != null) {
				trans.gameObject.SetActive(false);
			}
		}
	}
	
	void SetRankInfo(Transform gRank, CharacterRank rankInfo) {
		UILabel l_name = gRank.Find("PlayerLabel").GetComponent<UILabel>();
		UILabel l_score = gRank.Find("Score").GetComponent<UILabel>();
		UILabel l_level = gRank.Find("Lv").GetComponent<UILabel>();
		l_name.text = rankInfo.m_name;
		l_level.text = string.Format("Lv.{0}", rankInfo.level);
		// The score column comes from PlaneMgr's candy total for that name, not from the rank
		// record.
		l_score.text = PlaneMgr.Inst.GetAllCandy(rankInfo.m_name).ToString();

		string nick = "Player";
		if (rankInfo.m_name == nick) {
			l_name.color = myInfoColor;
			l_score.color = myInfoColor;
			l_level.color = myInfoColor;

			UILabel l_icon = gRank.Find("Icon").GetComponent<UILabel>();
			if (l_icon != null) {
				l_icon.text = (rankInfo.rank + 1).ToString();
			}

			gRank.Find("s_me").gameObject.SetActive(true);
			gRank.Find("Bg").gameObject.SetActive(true);
		}
	}
}
