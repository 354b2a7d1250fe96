/*
 * Character kinds: EnemyType's four plus PoliceMan, Civilian and Terrorist.
 */
namespace VALSANO
{
	public enum Type
	{
		None,
		SkyDiver,
		Commando,
		Soldier,
		PoliceMan,
		Civilian,
		Terrorist
	}
}
