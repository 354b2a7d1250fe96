/*
 * Drives a store keeper's handover animation for a purchased gun or ammo item. GetItem records
 * which weapon type and item kind were bought and sets the animator's Item flag. PickItem then
 * shows the keeper's matching prop, and DropItem hides that prop, reveals the buyer's spawned item
 * and clears the flag. GetItem must run before the other two so that the current fields and
 * userItem are set.
 */
using UnityEngine;
using VALSANO;

public class StoreKeeper : MonoBehaviour {
	
	public WeaponType currentWeaponType;
	public Weapon  currentWeapon;
	
	Animator storeKeeperAnimator;
	const string animatorItem="Item";
	
	[System.Serializable]
	public class StoreItem
	{
		public string name;
		public WeaponType weaponType;
		public GameObject gun;
		public GameObject ammo;
	}
	
	public StoreItem[] storeItem;
	GameObject userItem;
	void Start(){
		
		if(storeKeeperAnimator==null){
			storeKeeperAnimator=GetComponent<Animator>();
		}
	}
	/// <summary>
	/// Gets the item.
	/// </summary>
	/// <param name="_type">Type.</param>
	/// <param name="_weapon">Weapon.</param>
	/// <param name="_userItem">User item.</param>
	public void GetItem(WeaponType _type,Weapon _weapon,GameObject _userItem)
	{
		currentWeapon=_weapon ;	
		currentWeaponType=_type;
		userItem=_userItem;		
		storeKeeperAnimator.SetBool(animatorItem,true);
	}
	
	public void PickItem()
	{	print ("Pick");
		foreach(StoreItem _storeItem in storeItem )
		{
			if(_storeItem.weaponType.Equals(currentWeaponType))
			{
				if(currentWeapon.Equals(Weapon.Gun))
					_storeItem.gun.SetActive(true );	
				else
					_storeItem.ammo.SetActive(true );
			}
		}	
	}
	public void DropItem()
	{
		print ("Drop");
		
		foreach(StoreItem _storeItem in storeItem )
		{
				
			if(_storeItem.weaponType.Equals(currentWeaponType))
			{
					
				if(currentWeapon.Equals(Weapon.Gun))
					_storeItem.gun.SetActive(false );	
				else
					_storeItem.ammo.SetActive(false );
					// These two lines run for every matching entry whatever the item kind, because
					// only the SetActive above is under the else.
					userItem.SetActive(true);
					storeKeeperAnimator.SetBool(animatorItem,false);
				}
			}	
		}
	}
