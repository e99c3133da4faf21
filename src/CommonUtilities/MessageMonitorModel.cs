using System.Collections.Generic;

namespace Agilent.BasebandStudio.N5103.CommonUtilities
{
	/// <summary>
	/// Keeps the messages that controllers post, in the order posted.
	/// </summary>
	public class MessageMonitorModel
	{
		private List<Message> _messages = new List<Message>();

		public void PostMessage(Message m)
		{
			_messages.Add(m);
		}

		public IList<Message> Messages
		{
			get { return _messages.AsReadOnly(); }
		}
	}
}
