namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Used for setting and clearing registers
	/// </summary>
	public enum SetClearBit
	{
		/// <summary>
		/// Clear is zero and Set is one.
		/// </summary>
		Clear,
		Set
	}
}
