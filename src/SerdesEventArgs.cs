using System;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Names the setting or status of the SERDES model that changed.
	/// </summary>
	public enum SerdesParam
	{
		InternalLoopback,
		Enabled
	}

	/// <summary>
	/// Event args raised by the SERDES model when one of its values changes.
	/// </summary>
	public class SerdesEventArgs : EventArgs
	{
		private SerdesParam _paramChanged;

		public SerdesEventArgs(SerdesParam paramChanged)
		{
			_paramChanged = paramChanged;
		}

		public SerdesParam ParamChanged
		{
			get { return _paramChanged; }
		}
	}
}
