namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Enumeration type for PMC bit rates
	/// </summary>
	public enum PmcBitRate
	{
		/// <summary>
		/// Starts at one, so R2457_6 is two and zero is not a member.
		/// </summary>
		R1228_8 = 1,
		R2457_6
	}
}
