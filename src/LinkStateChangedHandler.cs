/*
 * Handler signature taking the sender and a LinkStateEventArgs for link state events.
 */
using Agilent.BasebandStudio.N5103.CommonUtilities;

namespace Agilent.BasebandStudio.N5103.Link
{
	public delegate void LinkStateChangedHandler(object sender, LinkStateEventArgs e);
}
