// Stand-in for the board's hardware access layer: this machine has no board.

namespace Agilent.BasebandStudio.N5103.Hardware
{
	/// <summary>
	/// Reference frequency.
	/// </summary>
	public enum ReferenceFrequencyOption
	{
		_16384,
		ExtClock7680M_618M
	}
}
