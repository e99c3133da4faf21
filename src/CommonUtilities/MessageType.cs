namespace Agilent.BasebandStudio.N5103.CommonUtilities
{
	/// <summary>
	/// Severity of a posted message.
	/// </summary>
	public enum MessageType
	{
		Information,
		Warning
	}
}
