namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Loopback on or off for SERDES
	/// </summary>
	public enum Loopback
	{
		/// <summary>
		/// Off is zero, the default.
		/// </summary>
		Off,
		On
	}
}
