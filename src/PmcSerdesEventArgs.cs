using System;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Names the setting or status of the PMC SERDES model that changed.
	/// </summary>
	public enum PmcSerdesParam
	{
		BitRate,
		PreEmphasisEnabled,
		AmplitudeControl,
		EqualizationEnabled,
		RXFault,
		TXFault
	}

	/// <summary>
	/// Event args raised by the PMC SERDES model when one of its values changes.
	/// </summary>
	public class PmcSerdesEventArgs : EventArgs
	{
		private PmcSerdesParam _paramChanged;

		public PmcSerdesEventArgs(PmcSerdesParam paramChanged)
		{
			_paramChanged = paramChanged;
		}

		public PmcSerdesParam ParamChanged
		{
			get { return _paramChanged; }
		}
	}
}
