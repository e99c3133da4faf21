// Stand-in for the board's hardware access layer: this machine has no board.

namespace Agilent.BasebandStudio.N5103.Hardware
{
	/// <summary>
	/// The simulated system.
	/// </summary>
	public class HgSimulated : HgController
	{
	}
}
