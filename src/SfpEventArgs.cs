using System;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Names the setting or status of the SFP model that changed.
	/// </summary>
	public enum SfpParam
	{
		TransmitEnabled,
		Rate,
		Connected,
		RXLos,
		TXFault
	}

	/// <summary>
	/// Event args raised by the SFP model when one of its values changes.
	/// </summary>
	public class SfpEventArgs : EventArgs
	{
		private SfpParam _paramChanged;

		public SfpEventArgs(SfpParam paramChanged)
		{
			_paramChanged = paramChanged;
		}

		public SfpParam ParamChanged
		{
			get { return _paramChanged; }
		}
	}
}
