/*
 * UI button that triggers the player's flash move, ignores repeat clicks for interval seconds and
 * locks itself for cdTime seconds, drawing the remaining cooldown as cd_bg's fill.
 */
using UnityEngine;

public class BtnFlashSkill : MonoBehaviour {
	public UISprite cd_bg;
	public float cdTime = 10f;
	public float interval = 0.2f;
	float lastClickTime = 0f;
	float cdStartTime = 0f;
	bool inCd = false;
	public void OnFlashSkill()
	{		
		if (lastClickTime+interval < Time.time)
		{
			// The next click is accepted only after interval from now.
			lastClickTime = Time.time;
			ExceteFlash();
		}
	}
	
	/// <summary>
	/// For example, cdTime 10 gives 0.1 per second, so 4 seconds into the cooldown the fill is 1 -
	/// 0.4 = 0.6.
	/// </summary>
	float cdRate{get{return 1 / cdTime;}}

	public void Update()
	{
		if(!inCd)
			return;

		float dt = Time.time - cdStartTime;
		if(dt > cdTime)
		{
			inCd = false;
			cd_bg.fillAmount = 0;
		}
		cd_bg.fillAmount = 1 - dt * cdRate;
	}
	
	void ExceteFlash()
	{

		PlayerManager playermanager = MainUI.Instance.playerManager;
		PlayerCharacterController pcc = MainUI.Instance.pcc;

		// The cooldown starts only when the move is actually issued, so a click with no player or
		// controller costs nothing.
		if (playermanager != null && pcc != null && !inCd)
		{
			pcc.FlashMove();
			inCd=true;
			cdStartTime = Time.time;
		}
	}
}
