using System;

namespace Agilent.BasebandStudio.N5103.CommonUtilities
{
	/// <summary>
	/// Event args for a change that concerns a whole model.
	/// </summary>
	public class ModelEventArgs : EventArgs
	{
		private EventType _type;

		public ModelEventArgs(EventType type)
		{
			_type = type;
		}

		public EventType Type
		{
			get { return _type; }
		}
	}
}
