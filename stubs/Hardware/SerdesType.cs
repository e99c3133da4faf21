// Stand-in for the board's hardware access layer: this machine has no board.

namespace Agilent.BasebandStudio.N5103.Hardware
{
	/// <summary>
	/// SERDES chip.
	/// </summary>
	public enum SerdesType
	{
		TLK2711,
		PMC
	}
}
