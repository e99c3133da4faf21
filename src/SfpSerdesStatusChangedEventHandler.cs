using System;
using Agilent.BasebandStudio.N5103.CommonUtilities;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Event handler for the SFP SERDES status changed event
	/// </summary>
	public delegate void SfpSerdesStatusChangedEventHandler(object sender, EventArgs e);
}
