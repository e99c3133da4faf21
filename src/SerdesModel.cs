using System.Xml.Serialization;
using Agilent.BasebandStudio.N5103.Hardware;
using Agilent.BasebandStudio.N5103.CommonUtilities;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Summary description for SerdesModel.
	/// </summary>
	public class SerdesModel : Model
	{
		private Loopback _loopback = Loopback.Off;

		private bool _enabled = true;

		public SerdesModel()
		{
		}

		public override void Copy( Model m )
		{
			// Cast note: we know this will be cast to the same as this object.
			SerdesModel c = m as SerdesModel;
			// Enabled state and loopback are the only values copied; events are raised by the
			// controller.
			_loopback	= c._loopback;
			_enabled	= c._enabled;

		}

		[XmlElement("InternalLoopback")]
		public Loopback InternalLoopback
		{
			set	
			{ 
				_loopback = value;
				IsDirty = true; 
				// Setters raise an event and set the dirty flag even when the value is unchanged;
				// the controllers filter out repeats.
				ModelHasChanged( this, new SerdesEventArgs( SerdesParam.InternalLoopback ) );
			}
			get { return _loopback; }
		}

		[XmlElement("SerdesEnabled")]
		public bool Enabled
		{
			set	
			{ 
				_enabled = value;
				IsDirty = true; 
				ModelHasChanged( this, new SerdesEventArgs( SerdesParam.Enabled ) );
			}
			get { return _enabled; }
		}

	}
}
