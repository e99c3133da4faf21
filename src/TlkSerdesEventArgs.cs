using System;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Names the setting or status of the TLK SERDES model that changed.
	/// </summary>
	public enum TlkSerdesParam
	{
		BitRate,
		RXLos
	}

	/// <summary>
	/// Event args raised by the TLK SERDES model when one of its values changes.
	/// </summary>
	public class TlkSerdesEventArgs : EventArgs
	{
		private TlkSerdesParam _paramChanged;

		public TlkSerdesEventArgs(TlkSerdesParam paramChanged)
		{
			_paramChanged = paramChanged;
		}

		public TlkSerdesParam ParamChanged
		{
			get { return _paramChanged; }
		}
	}
}
