using System.Collections.Generic;

namespace Agilent.BasebandStudio.N5103.CommonUtilities
{
	/// <summary>
	/// Keeps the status rows that controllers add, in the order added.
	/// </summary>
	public class StatusMonitorModel
	{
		private List<Status> _statuses = new List<Status>();

		public void AddStatus(Status s)
		{
			_statuses.Add(s);
		}

		/// <summary>
		/// Sets the value of the row with that ID; an unknown ID changes nothing.
		/// </summary>
		public void UpdateStatus(string id, string value)
		{
			foreach (Status s in _statuses)
			{
				if (s.getID() == id)
					s.Value = value;
			}
		}

		public IList<Status> Statuses
		{
			get { return _statuses.AsReadOnly(); }
		}
	}
}
