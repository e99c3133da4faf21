using System;

namespace Agilent.BasebandStudio.N5103.Uplink
{
	/// <summary>
	/// Event args telling whether the C&amp;M receive is active.
	/// </summary>
	public class CAndMReceiveActiveChangedEventArgs : EventArgs
	{
		private bool _active;

		public CAndMReceiveActiveChangedEventArgs(bool active)
		{
			_active = active;
		}

		public bool IsActive()
		{
			return _active;
		}
	}
}
