using System;

namespace Agilent.BasebandStudio.N5103.CommonUtilities
{
	/// <summary>
	/// One row of the status monitor.
	/// </summary>
	public class Status
	{
		private string _id = Guid.NewGuid().ToString();
		private string _group;
		private string _name;
		private string _value;

		/// <summary>
		/// The monitor shows group, name and value; the description is taken as given.
		/// </summary>
		public Status(string group, string name, string description, string value)
		{
			_group = group;
			_name = name;
			_value = value;
		}

		/// <summary>
		/// An ID unique to this row, for StatusMonitorModel.UpdateStatus.
		/// </summary>
		public string getID()
		{
			return _id;
		}

		public string Group
		{
			get { return _group; }
		}

		public string Name
		{
			get { return _name; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
