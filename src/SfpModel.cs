/*
 * Stores one SFP's settings and status. Transmit enable and rate are persisted and mark the model
 * dirty, while connection, loss of signal and transmit fault are runtime status kept out of XML.
 * Each setter raises an SfpEventArgs change event on every assignment.
 */
using System.Xml.Serialization;
using Agilent.BasebandStudio.N5103.Hardware;
using Agilent.BasebandStudio.N5103.CommonUtilities;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Summary description for SfpModel.
	/// </summary>
	public class SfpModel : Model
	{
		/// <summary>
		/// Transmit starts enabled and the rate at NormalBandwidth until a load or a setter changes
		/// them.
		/// </summary>
		private bool _transmitEnabled = true;
		
		private RateOption _rate = RateOption.NormalBandwidth;

		private bool _connected = false;

		private bool _rxLos = false;

		private bool _txFault = false;

		public SfpModel()
		{
		}

		/// <summary>
		/// Only the two persisted fields are copied; the status flags keep their current readings
		/// and no change event is raised.
		/// </summary>
		public override void Copy( Model m )
		{
			// Cast note: we know this will be cast to the same as this object.
			SfpModel c = m as SfpModel;
			_transmitEnabled	= c._transmitEnabled;
			_rate				= c._rate;
		}

		[XmlElement("TransmitEnabled")]
		public bool TransmitEnabled
		{
			set	
			{ 
				_transmitEnabled = value;
				IsDirty = true; 
				ModelHasChanged( this, new SfpEventArgs( SfpParam.TransmitEnabled ) );
			}
			get { return _transmitEnabled; }
		}

		[XmlElement("Rate")]
		public RateOption Rate
		{
			set	
			{ 
				_rate = value;
				IsDirty = true; 
				ModelHasChanged( this, new SfpEventArgs( SfpParam.Rate ) );
			}
			get { return _rate; }
		}

		[XmlIgnore]
		public bool Connected
		{
			set	
			{ 
				_connected = value;
				ModelHasChanged( this, new SfpEventArgs( SfpParam.Connected ) );
			}
			get { return _connected; }
		}

		[XmlIgnore]
		public bool RXLos
		{
			set	
			{ 
				_rxLos = value;
				ModelHasChanged( this, new SfpEventArgs( SfpParam.RXLos ) );
			}
			get { return _rxLos; }
		}

		[XmlIgnore]
		public bool TXFault
		{
			set	
			{ 
				_txFault = value;
				ModelHasChanged( this, new SfpEventArgs( SfpParam.TXFault ) );
			}
			get { return _txFault; }
		}
	}
}
