using Agilent.BasebandStudio.N5103.CommonUtilities;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Event handler for the LinkRateChanged event
	/// </summary>
	public delegate void LinkRateChangedHandler(object sender, LinkRateEventArgs e);
}
