/*
 * A pickup that grants a random weapon to the first non-monster character that comes near it.
 * While active, Update polls for characters within 1.9 units. On a pickup it shows a message and
 * plays a pooled fly-to-slot animation whose callback adds the item. It then destroys itself and
 * decrements AutoEnergy.m_Energy.
 */
using System.Collections.Generic;
using UnityEngine;
using NorriLia;

public class WeaponMP : MonoBehaviour {

	public int[] WeaponArray;
	public GameObject pickUpAnimationPrefab;

    //武器只能被吃掉一次
    private bool m_active = true;

    void Update() {
        if (m_active) {
            EnergyTest();
        }
    }

    public void EnergyTest()
    {
        List<CharacterCast> _ccs = CharacterArray.GetRangeCharacters(gameObject, 1.9f);
        bool bComplete = false;
        for (int i = 0; i < _ccs.Count;i++){
            CharacterCast _cc = _ccs[i];
            GameObject _gameObject = _cc.m_object;
            CharacterSystem _character = _gameObject.gameObject.GetComponent<CharacterSystem>();
            // Only the first character in range is examined: a monster aborts the check for this
            // frame and leaves the pickup in place.
            if (_gameObject.gameObject.CompareTag("Monster")) 
            {
                return;
            }
            else {
				// With an empty WeaponArray the pickup is still consumed, but nothing is granted.
				if (WeaponArray.Length > 0)
				{
					PickUpItem(_character);
				}
                bComplete = true;
                break;
            }
        }
        if (bComplete) {
            DestroyImmediate(this.gameObject);
            m_active = false;
            AutoEnergy.m_Energy--;
        }
    }
		
	private void PickUpItem(CharacterSystem _character)
	{
		MainUI.Instance.m_hud.Add("Purchase success", Color.green, 2);
		
		//播放动画
		GameObject _poolObject = NorriLia.SingletonMonoBehavior<NorriLia.ObjectPool>.Instance.GetGameObject(pickUpAnimationPrefab, Vector3.zero,Quaternion.identity,false);
		if (_poolObject)
		{
			PickUpAnimation _animation = _poolObject.GetComponent<PickUpAnimation>();

			//选取武器
			int _itemIndex = Random.Range(0,WeaponArray.Length);
			_itemIndex = 	WeaponArray[_itemIndex];

			_animation.BeginAnimation(MainUI.Instance.Center.transform.position, MainUI.Instance.m_primaryWeapon.transform.position, BuyItemAnimation, _itemIndex,_character.characterInventory);
		}
	}

	private void BuyItemAnimation(CharacterInventory _ci,int _svitemIndex)
	{
		ZDebug.Log("Add Item : " + _svitemIndex);
		// Runs as the animation's callback and adds one unit of the chosen item.
		_ci.AddItem(_svitemIndex,1);
    }
}
