using System;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Names the setting or status of the link model that changed.
	/// </summary>
	public enum LinkParam
	{
		LinkType,
		RequestREReset,
		SdiAlarm,
		RaiAlarmClear,
		LinkState,
		BfnCount,
		AcknowledgeREReset,
		LosAlarm,
		LofAlarm,
		RaiAlarm,
		ViewSdiAlarm,
		Rf,
		ReferenceClockSource,
		ReferenceFrequencySource,
		ExternalReferenceFrequency,
		ReferenceClockLock
	}

	/// <summary>
	/// Event args raised by the link model when one of its values changes.
	/// </summary>
	public class LinkEventArgs : EventArgs
	{
		private LinkParam _paramChanged;

		public LinkEventArgs(LinkParam paramChanged)
		{
			_paramChanged = paramChanged;
		}

		public LinkParam ParamChanged
		{
			get { return _paramChanged; }
		}
	}
}
