/*
 * Holds the persisted PMC SERDES settings (bit rate, pre-emphasis, amplitude and equalization) on
 * top of the base loopback and enable values, plus two unpersisted fault flags. Every setter
 * stores the value and raises a PmcSerdesEventArgs change event, and only the persisted ones also
 * mark the model dirty.
 */
using System.Xml.Serialization;
using Agilent.BasebandStudio.N5103.Hardware;
using Agilent.BasebandStudio.N5103.CommonUtilities;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Summary description for PmcSerdesModel.
	/// </summary>
	public class PmcSerdesModel : SerdesModel
	{
		private PmcBitRate _bitRate = PmcBitRate.R1228_8;

		private bool _preEmphasisEnabled = false;

		private int _amplitudeControl = 0;

		private bool _equalizationEnabled = false;

		private bool _rxFault = false;

		private bool _txFault = false;

		public PmcSerdesModel()
		{
		}

		/// <summary>
		/// Copies the four persisted fields after the base class copies loopback and enable. The
		/// fault flags keep their current values, and no change event is raised here.
		/// </summary>
		public override void Copy( Model m )
		{
			// make sure to call base's method first
			base.Copy( m );

			// Cast note: we know this will be cast to the same as this object.
			PmcSerdesModel c = m as PmcSerdesModel;
			_bitRate				= c._bitRate;
			_preEmphasisEnabled		= c._preEmphasisEnabled;
			_amplitudeControl		= c._amplitudeControl;
			_equalizationEnabled	= c._equalizationEnabled;
			
		}

		[XmlElement("BitRate")]
		public PmcBitRate BitRate
		{
			set	
			{ 
				_bitRate = value;
				IsDirty = true; 
				// The event fires on every assignment, even when the value is equal;
				// PmcSerdesController compares first to avoid redundant events.
				ModelHasChanged( this, new PmcSerdesEventArgs( PmcSerdesParam.BitRate ) );
			}
			get { return _bitRate; }
		}

		[XmlElement("PreEmphasisEnabled")]
		public bool PreEmphasisEnabled
		{
			set	
			{ 
				_preEmphasisEnabled = value;
				IsDirty = true; 
				ModelHasChanged( this, new PmcSerdesEventArgs( PmcSerdesParam.PreEmphasisEnabled ) );
			}
			get { return _preEmphasisEnabled; }
		}

		[XmlElement("AmplitudeControl")]
		public int AmplitudeControl
		{
			set	
			{ 
				// Any int is accepted; the model enforces no range.
				_amplitudeControl = value;
				IsDirty = true; 
				ModelHasChanged( this, new PmcSerdesEventArgs( PmcSerdesParam.AmplitudeControl ) );
			}
			get { return _amplitudeControl; }
		}

		[XmlElement("EqualizationEnabled")]
		public bool EqualizationEnabled
		{
			set	
			{ 
				_equalizationEnabled = value;
				IsDirty = true; 
				ModelHasChanged( this, new PmcSerdesEventArgs( PmcSerdesParam.EqualizationEnabled ) );
			}
			get { return _equalizationEnabled; }
		}

		/// <summary>
		/// The fault flags are XmlIgnore and never set IsDirty, so fault state is runtime status
		/// and is not saved with the setup.
		/// </summary>
		[XmlIgnore]
		public bool RXFault
		{
			set	
			{ 
				_rxFault = value;
				ModelHasChanged( this, new PmcSerdesEventArgs( PmcSerdesParam.RXFault ) );
			}
			get { return _rxFault; }
		}

		[XmlIgnore]
		public bool TXFault
		{
			set	
			{ 
				_txFault = value;
				ModelHasChanged( this, new PmcSerdesEventArgs( PmcSerdesParam.TXFault ) );
			}
			get { return _txFault; }
		}


	}
}
