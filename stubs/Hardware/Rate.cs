// Stand-in for the board's hardware access layer: this machine has no board.

namespace Agilent.BasebandStudio.N5103.Hardware
{
	/// <summary>
	/// Line bit rate of the link.
	/// </summary>
	public enum Rate
	{
		R614_4,
		R1228_8,
		R2457_6,
		Half = R614_4,
		Full = R1228_8,
		G1228_8 = R1228_8,
		G2457_6 = R2457_6
	}
}
