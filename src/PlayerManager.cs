/*
 * Gathers the player's component references in Awake so other code reaches them through one
 * object; its attributes make Unity add PlayerInstance, PlayerCharacterUI and PlayerSave.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerInstance))]
[RequireComponent(typeof(PlayerCharacterUI))]
[RequireComponent(typeof(PlayerSave))]
public class PlayerManager : MonoBehaviour {
	
	[HideInInspector]
	public GameObject Player;
	[HideInInspector]
	public CharacterSystem character;
	[HideInInspector]
	public PlayerSave playerSave;
	[HideInInspector]
	public PlayerCharacterUI characterUI;
	[HideInInspector]
	public CharacterStatus characterStatus;
	[HideInInspector]
	public CharacterInventory inventory;
	[HideInInspector]
	public GameObject lastHitObj;
		
	void Start () {
	
	}
	
	void Awake () {
		character = GetComponent<CharacterSystem>();
        playerSave = GetComponent<PlayerSave>();
		characterUI = GetComponent<PlayerCharacterUI>();

        // The player UI is switched on as soon as the manager wakes.
        characterUI.Active = true;

        // Neither component is required, so these fields can be null.
        characterStatus = GetComponent<CharacterStatus>();
        inventory = GetComponent<CharacterInventory>();

		Player = gameObject;
	}
}
