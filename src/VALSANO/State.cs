/*
 * Seven AI states, NONE the zero value, then IDLE through RELOAD.
 */
namespace VALSANO
{
	public enum State
	{
		NONE,
		IDLE,
		PETROLING,
		CHASE,
		AIMING,
		FIRE,
		RELOAD
	}
}
