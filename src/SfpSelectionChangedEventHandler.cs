/*
 * Handler signature taking the sender and an SfpSelectionChangedEventArgs for SFP selection
 * changes.
 */
using Agilent.BasebandStudio.N5103.CommonUtilities;

namespace Agilent.BasebandStudio.N5103.Link
{
	public delegate void SfpSelectionChangedEventHandler(object sender, SfpSelectionChangedEventArgs e);
}
