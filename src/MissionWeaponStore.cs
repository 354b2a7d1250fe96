/*
 * Spawns a purchased gun or ammo item for a weapon type and hands it, hidden, to the StoreKeeper,
 * whose handover later reveals it. Each entry pairs a weapon type with its prefabs and display
 * points.
 */
using UnityEngine;
using VALSANO;

public class MissionWeaponStore : MonoBehaviour {
    [System.Serializable]
    public class WeaponStore
    {
        public WeaponType weaponType;
        public string WeaponName = "enum type";
        public GameObject gunPrefab;
        public GameObject ammoPrefab;
        public Transform gunShowPoint;
        public Transform ammoShowPoint;
    }

    public bool isPurchased = false;
	public StoreKeeper storeKeeper;
	public Transform cameraLookAt;
    public WeaponStore[] weaponStore;

    public void ShowGun(int index)
	{
		foreach(WeaponStore _weaponStore in weaponStore)
		{
			// An int-backed enum's hash code is its underlying value, so index 2 selects the entry
			// whose weaponType has value 2.
			if(index.Equals(_weaponStore.weaponType.GetHashCode()))
			{
				GameObject  item = 	Instantiate(_weaponStore.gunPrefab,_weaponStore.gunShowPoint.position,_weaponStore.gunShowPoint.rotation);
				// Stays inactive until StoreKeeper.DropItem activates it.
				item.SetActive(false);
				storeKeeper.GetItem(_weaponStore.weaponType,VALSANO.Weapon.Gun,item);
				isPurchased=true;

			}
		}
	}
	public void ShowAmmo(int index)
	{
		foreach(WeaponStore _weaponStore in weaponStore)
		{
			if(index.Equals(_weaponStore.weaponType.GetHashCode()))
			{
				GameObject  item = 	Instantiate(_weaponStore.ammoPrefab,_weaponStore.ammoShowPoint.position,_weaponStore.ammoShowPoint.rotation);
				item.SetActive(false);
				storeKeeper.GetItem(_weaponStore.weaponType,VALSANO.Weapon.Ammo,item);
				isPurchased=true;

			}
		}	
	}

}
