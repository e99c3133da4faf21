using System;

namespace Agilent.BasebandStudio.N5103.CommonUtilities
{
	/// <summary>
	/// Signature for handlers of a model's change event.
	/// </summary>
	public delegate void ModelChangedHandler(object sender, EventArgs e);
}
