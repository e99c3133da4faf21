// Stand-in for the board's hardware access layer: this machine has no board.

namespace Agilent.BasebandStudio.N5103.Hardware
{
	/// <summary>
	/// Internal or external source.
	/// </summary>
	public enum InternalExternalType
	{
		Internal,
		External
	}
}
