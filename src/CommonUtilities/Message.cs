using System;

namespace Agilent.BasebandStudio.N5103.CommonUtilities
{
	/// <summary>
	/// A message posted to the message monitor.
	/// </summary>
	public class Message
	{
		private string _text;
		private MessageType _type;

		/// <summary>
		/// The monitor shows the text and type; source and time are taken as posted.
		/// </summary>
		public Message(object source, string text, DateTime time, MessageType type)
		{
			_text = text;
			_type = type;
		}

		public string Text
		{
			get { return _text; }
		}

		public MessageType Type
		{
			get { return _type; }
		}
	}
}
