namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Equalization level for SERDES
	/// </summary>
	public enum Equalization
	{
		/// <summary>
		/// Order gives None as the default value.
		/// </summary>
		None,
		Low,
		High
	}
}
