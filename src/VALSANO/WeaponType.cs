/*
 * Three weapon classes; Pistol is the zero value, then Rifle, Sniper.
 */
namespace VALSANO
{
	public enum WeaponType
	{
		Pistol,
		Rifle,
		Sniper
	}
}
