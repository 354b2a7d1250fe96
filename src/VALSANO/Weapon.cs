/*
 * Two values: Gun, the zero value, and Ammo.
 */
namespace VALSANO
{
	public enum Weapon
	{
		Gun,
		Ammo
	}
}
