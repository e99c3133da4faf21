namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Enumeration for TLK bit rates
	/// </summary>
	public enum TlkBitRate
	{
		/// <summary>
		/// R614_4 is zero, the enum default, though the model defaults to R1228_8.
		/// </summary>
		R614_4,
		R1228_8
	}
}
