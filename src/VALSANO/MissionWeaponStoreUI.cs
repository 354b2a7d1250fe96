/*
 * Shows gun and ammo prices and handles purchase buttons. When the cash total covers the price,
 * the price is deducted and the matching MissionWeaponStore spawn is triggered; otherwise a
 * not-enough-cash panel opens. Either way, the store panel then closes itself.
 */
using UnityEngine;
using UnityEngine.UI;
namespace VALSANO
{
	public class MissionWeaponStoreUI : MonoBehaviour {
	[System.Serializable]
    public class WeaponStoreUI
    {
	
		public WeaponType weaponType;
        public string WeaponName = "enum type";
		public int weaponPrice;
		public int ammoPrice;
		public Text weaponPriceText;
		public Text ammoPriceText;
        
    }

    public GameObject notEnoughCashPanel; 
	public WeaponStoreUI[] weaponStoreUI;
	
		void Start()
		{	
			UpdatePrice();
		}
		public void ShowGun(int index)
		{
			if(weaponStoreUI[index]!=null)
			{	
				// A price equal to the full cash balance is allowed.
				if(weaponStoreUI[index].weaponPrice <= KS_GameController.Instance.GetTotalCash())
				{	
					// The price is passed negated, so a price of 50 is sent as -50.
					KS_GameController.Instance.SetTotalCash(-weaponStoreUI[index].weaponPrice);
					// The same index picks the entry in this array and, by hash code, the weapon
					// type in MissionWeaponStore, so entry order must follow the enum's values.
					KS_GameController.Instance.RefClass.missionWeaponStore.ShowGun(index);
				}else{
					notEnoughCashPanel.SetActive(true);
				}
			    gameObject.SetActive(false);
			}
		}
		public void ShowAmmo(int index)
		{
			if(weaponStoreUI[index]!=null)
			{
				if(weaponStoreUI[index].ammoPrice <= KS_GameController.Instance.GetTotalCash())
				{	
					KS_GameController.Instance.SetTotalCash(-weaponStoreUI[index].ammoPrice);
					KS_GameController.Instance.RefClass.missionWeaponStore.ShowAmmo(index);
					}else{
					notEnoughCashPanel.SetActive(true);
				}
				gameObject.SetActive(false);
			}	
		}		
		void UpdatePrice(){
			foreach(WeaponStoreUI _weaponStoreUI in weaponStoreUI)
			{	
				if(_weaponStoreUI.ammoPriceText!=null){
					// Texts left unassigned are skipped; a price of 50 shows as "Price : $50".
					_weaponStoreUI.ammoPriceText.text="Price : $"+_weaponStoreUI.ammoPrice;
				}
				if(_weaponStoreUI.weaponPriceText!=null){
					_weaponStoreUI.weaponPriceText.text="Price : $"+_weaponStoreUI.weaponPrice;
		    	}
			}
		}	
	}
}
