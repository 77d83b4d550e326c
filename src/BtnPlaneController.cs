/*
 * Drives the call-plane button. Each fixed step it shows the consume amount and, from the
 * inventory, slides the call button in or back out. The state runs Readying, then
 * BtnCallPlanShowing when a plane is affordable, and back to Readying if money falls to the
 * amount. A click that obtains a plane sets Uploading; the plane's return callback sets CDing, and
 * the action then handed to WaitFor returns the state to Readying. Buttons slide between local x
 * 152 when shown and -374 when hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lit.Unity;

public class BtnPlaneController : LitBehaviour
{
	public enum PaneBtnState
	{
		Readying,
		CDing,
        BtnCallPlanShowing,
        Uploading
	}
	
	UILabel l_amount;
	GameObject btn_callPlane;
	GameObject btn_moving;

	PaneBtnState curState = PaneBtnState.Readying;

	PlaneController plane;

    public float anim_duration = 1;
	// Use this for initialization
	void Start ()
    {
		// The children are found by name, so a missing "btn_callPlane", "l_amount" or "btn_moving"
		// throws here.
		btn_callPlane = transform.Find("btn_callPlane").gameObject;
		l_amount = btn_callPlane.transform.Find("l_amount").GetComponent<UILabel>();
		
		btn_moving = transform.Find("btn_moving").gameObject;
         
	}
	
	void FixedUpdate ()
    {

		var pManager = MainUI.Instance.playerManager;
		if(pManager == null)
			return;
			
		var inventory = pManager.inventory;
		if(inventory == null)
			return;

		int amount = inventory.Cal_Consume();            
		l_amount.text = amount.ToString();

		// 不在消耗状态下 && 足够钱
		if( inventory.ableCallPlane() && curState == PaneBtnState.Readying)
		{
			ShowBtnCallPlane();
			return;
		}

		// 显示召唤 && 钱少
		if (curState == PaneBtnState.BtnCallPlanShowing && inventory.Money <= amount)
		{
			curState = PaneBtnState.Readying;
			HideBtnCallPlane(false);
		}

	}

	float nextClickTime = 0;
	public void OnCallPlane()
	{
		Debug.Log("OnCallPlane");
		
		// Clicks less than one second after the last accepted click are ignored.
		if (Time.time < nextClickTime)
			return;

		nextClickTime = Time.time + 1f;



        PlayerManager pManager = MainUI.Instance.playerManager;


        if (pManager != null)
        {
			// The cooldown is read at click time and captured by the closures below.
			float cdTIme = pManager.GetComponent<CharacterInventory>().plane_cd;
			

			plane = PlaneMgr.Inst.ReqestPlane(pManager.gameObject);
			
			if(plane != null)
			{
	            curState = PaneBtnState.Uploading;
				// 隐藏召唤按钮，显示飞机载物中
	            HideBtnCallPlane();
				// 注册OnPlaneReturn事件，用于显示CD中标签
				plane.OnPlaneReturn = () => { 
					// This runs when the plane returns; state becomes Readying only in the action
					// passed to WaitFor with the cooldown.
					curState = PaneBtnState.CDing;
					// cd倒计时标签
					WaitFor(cdTIme,() => { 
									 curState = PaneBtnState.Readying;
									HideBtnUploading();									
								}
								) ;
					};
			}

        }
	}



 
 

    void ShowBtnCallPlane()
    {
		curState = PaneBtnState.BtnCallPlanShowing;
		// The uploading button starts sliding out now, while the call button's slide-in is handed
		// to WaitFor with anim_duration.
		HideBtnUploading();
        WaitFor(anim_duration,() =>
        {   
            
            // isLocal is a shared iTween default, so every MoveTo here sets it first to move in
            // local coordinates.
            iTween.Defaults.isLocal = true;
            iTween.MoveTo( btn_callPlane,new Vector3(152, btn_callPlane.transform.localPosition.y, 0),anim_duration );
		});
        StartCoroutine("ShowPlane");
    }
    IEnumerator ShowPlane()
    {
        // The plane tween plays forward, then in reverse after 5 seconds.
        MainUI.Instance.planeTween.Play(true);
        yield return new WaitForSeconds(5);
        MainUI.Instance.planeTween.Play(false);
    }


	/// <summary>
	/// FixedUpdate passes false when reverting to Readying, so the uploading button is not shown in
	/// that case.
	/// </summary>
	void HideBtnCallPlane(bool isSHowBtnUploading = true)
	{
            iTween.Defaults.isLocal = true;
            iTween.MoveTo( btn_callPlane,new Vector3(-374, btn_callPlane.transform.localPosition.y, 0),anim_duration );

			if (isSHowBtnUploading)
			{
				WaitFor(anim_duration, () => {
					ShowBtnUplaoding();
				});
			}
	}

	void ShowBtnUplaoding()
	{
            iTween.Defaults.isLocal = true;
            iTween.MoveTo( btn_moving,new Vector3(152, btn_moving.transform.localPosition.y, 0),anim_duration );
	}

	void HideBtnUploading()
	{
            iTween.Defaults.isLocal = true;
            iTween.MoveTo( btn_moving,new Vector3(-374, btn_moving.transform.localPosition.y, 0),anim_duration );
	}

	
}
