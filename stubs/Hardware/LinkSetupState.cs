// Stand-in for the board's hardware access layer: this machine has no board.

namespace Agilent.BasebandStudio.N5103.Hardware
{
	/// <summary>
	/// Link setup state; the values are the places of the states' labels.
	/// </summary>
	public enum LinkSetupState
	{
		Unused = 0,
		PassiveMode = 4,
		ActiveMode = 5
	}
}
