// Stand-in for the board's hardware access layer: this machine has no board.

namespace Agilent.BasebandStudio.N5103.Hardware
{
	/// <summary>
	/// SFP rate select: the receiver bandwidth.
	/// </summary>
	public enum RateOption
	{
		NormalBandwidth,
		ReducedBandwidth
	}
}
