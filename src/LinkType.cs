namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Enumeration to indicate active or passive channel
	/// </summary>
	public enum LinkType
	{
		/// <summary>
		/// Active is the default value at zero.
		/// </summary>
		Active,
		Passive
	}
}
