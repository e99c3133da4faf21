// Stand-in for the board's hardware access layer: this machine has no board.

namespace Agilent.BasebandStudio.N5103.Hardware
{
	/// <summary>
	/// SFP module: First is SFP #1 (PMC SERDES), Second is SFP #2 (TLK SERDES).
	/// </summary>
	public enum SfpModuleOption
	{
		First,
		Second,
		Optics = First,
		OpticsPmc = First,
		Sfp1 = First
	}
}
