/*
 * Manages one SFP transceiver together with the SERDES controller passed in, treating the pair as
 * a unit. The hardware handle, monitor models, dirty check, reset, XML import and export, and
 * post-load replay all reach the SERDES after the SFP's own handling. The port follows the SERDES
 * type: a PmcSerdesController selects the Sfp1 registers and any other selects Sfp2. Rate and
 * transmit enable are guarded against change during a capture and pushed to hardware, while
 * presence, loss of signal and transmit fault are pulled from hardware by HWStatusUpdate.
 */
using System;
using System.Xml;
using Agilent.BasebandStudio.N5103.Hardware;
using Agilent.BasebandStudio.N5103.CommonUtilities;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Summary description for SfpController.
	/// </summary>
	public class SfpController : Controller
	{
		/// <summary>
		/// A register address and bit masks within that register's data; each Support getter
		/// selects the register and tests one bit.
		/// </summary>
		private const uint SFP_CONFIG_CONTROL_REG = 65;
		private const uint SFP_CONFIG_CONTROL_RATE_SEL_MASK = 32;
		private const uint SFP_CONFIG_CONTROL_TX_DISABLE_MASK = 16;
		private const uint SFP_CONFIG_CONTROL_TXFAULT_MASK = 8;
		private const uint SFP_CONFIG_CONTROL_RXLOS_MASK = 2;

		SfpModel _m = null;
		SerdesController _serdes = null;

		private HgController _hgController = null;

		private LinkController _linkController = null;
		
		public SfpController( SerdesController serdes, LinkController lc )
		{
			_m = new SfpModel();
			ControllerModel = _m;
			_serdes = serdes;
			_linkController = lc;
		}

		public void SetHardwareSystem( HgController c )
		{
			_hgController = c;
			// The SERDES receives the same hardware handle, so one call readies both for PostLoad.
			_serdes.SetHardwareSystem(_hgController);
		}

		/// <summary>
		/// Overridding property (call base property to get message monitor).
		/// </summary>
		public override MessageMonitorModel MessageMonitorModel 
		{
			set 
			{ 
				base.MessageMonitorModel = value;
				// Both monitor models are shared with the SERDES so its messages reach the same
				// monitors.
				_serdes.MessageMonitorModel = value;
			}
			get { return base.MessageMonitorModel; }
		}

		/// <summary>
		/// Overridding property (call base property to get status monitor).
		/// </summary>
		public override StatusMonitorModel StatusMonitorModel 
		{
			set 
			{ 
				base.StatusMonitorModel = value;
				_serdes.StatusMonitorModel = value;
			}
			get { return base.StatusMonitorModel; }
		}

		public override bool IsDirty()
		{
			// Short-circuits: the SERDES is asked only when the SFP's own state reports clean.
			bool ret = base.IsDirty();
			if ( ret )
				return ret;
			return _serdes.IsDirty();
		}

		public override void Reset()
		{
			base.Reset();
			_serdes.Reset();
		}
		
		public override void Import( XmlReader r )
		{
			try
			{
				base.Import(r);
				// The SERDES reads from the same reader right after the SFP, so this order must
				// match the order Export writes in.
				_serdes.Import(r);
			}
			catch ( Exception e )
			{
				// A failure from either part is rethrown as a plain Exception whose message is
				// this prefix plus the inner message.
				throw new Exception(
					"Controller Failed to import. " + e.Message );
			}
		}

		public override void PostLoad()
		{
			// Rate and transmit enable are replayed before the SERDES settings.
			HWRate();
			HWTransmitEnabled();
			_serdes.PostLoad();
		}

		/// <summary>
		/// Update Sfp status.
		/// </summary>
		internal void HWStatusUpdate()
		{
			// Figure out the object through casting
			if ( _serdes as PmcSerdesController != null )
			{
				// Each reading goes through its property, which writes the model, and so raises a
				// change event, only when the reading differs from the stored value.
				Connected = _hgController.Sfp1Present;
				RXLos = _hgController.Sfp1Los;
				TXFault = _hgController.Sfp1TxFault;
			}
			else
			{
				Connected = _hgController.Sfp2Present;
				RXLos = _hgController.Sfp2Los;
				TXFault = _hgController.Sfp2TxFault;
			}
			// Update the serdes status.
			_serdes.HWStatusUpdate();
		}

		public override void Export( XmlWriter w )
		{
			try
			{
				base.Export(w);
				_serdes.Export(w);
			}
			catch ( Exception e )
			{
				throw new Exception(
					"Controller Failed to export. " + e.Message );
			}
		}

		public bool SupportRateSelect
		{
			get
			{
				if ( _serdes as PmcSerdesController != null )
				{
					// The address must be written before Sfp1Data is read, so this getter changes
					// the selected register as a side effect. For example, data 34 masked with 32
					// gives 32, which is nonzero, so the result is true; masked with 16 it gives
					// 0.
					_hgController.Sfp1Address = SfpController.SFP_CONFIG_CONTROL_REG;
					if( (_hgController.Sfp1Data & SfpController.SFP_CONFIG_CONTROL_RATE_SEL_MASK) == 0 )
					{
						return false;
					}
					else
					{
						return true;
					}
			
				}
				else
				{
					// Same test on the second port's address and data registers.
					_hgController.Sfp2Address = SfpController.SFP_CONFIG_CONTROL_REG;
					if( (_hgController.Sfp2Data & SfpController.SFP_CONFIG_CONTROL_RATE_SEL_MASK) == 0 )
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			}
		}

		public bool SupportTransmitDisabled
		{
			get
			{
				if ( _serdes as PmcSerdesController != null )
				{
					_hgController.Sfp1Address = SfpController.SFP_CONFIG_CONTROL_REG;
					if( (_hgController.Sfp1Data & SfpController.SFP_CONFIG_CONTROL_TX_DISABLE_MASK) == 0 )
					{
						return false;
					}
					else
					{
						return true;
					}
			
				}
				else
				{
					_hgController.Sfp2Address = SfpController.SFP_CONFIG_CONTROL_REG;
					if( (_hgController.Sfp2Data & SfpController.SFP_CONFIG_CONTROL_TX_DISABLE_MASK) == 0 )
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			}
		}

		public bool SupportTXFault
		{
			get
			{
				if ( _serdes as PmcSerdesController != null )
				{
					_hgController.Sfp1Address = SfpController.SFP_CONFIG_CONTROL_REG;
					if( (_hgController.Sfp1Data & SfpController.SFP_CONFIG_CONTROL_TXFAULT_MASK) == 0 )
					{
						return false;
					}
					else
					{
						return true;
					}
			
				}
				else
				{
					_hgController.Sfp2Address = SfpController.SFP_CONFIG_CONTROL_REG;
					if( (_hgController.Sfp2Data & SfpController.SFP_CONFIG_CONTROL_TXFAULT_MASK) == 0 )
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			}
		}

		public bool SupportRXLos
		{
			get
			{
				if ( _serdes as PmcSerdesController != null )
				{
					_hgController.Sfp1Address = SfpController.SFP_CONFIG_CONTROL_REG;
					if( (_hgController.Sfp1Data & SfpController.SFP_CONFIG_CONTROL_RXLOS_MASK) == 0 )
					{
						return false;
					}
					else
					{
						return true;
					}
			
				}
				else
				{
					_hgController.Sfp2Address = SfpController.SFP_CONFIG_CONTROL_REG;
					if( (_hgController.Sfp2Data & SfpController.SFP_CONFIG_CONTROL_RXLOS_MASK) == 0 )
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			}
		}

		public bool TransmitEnabled
		{
			get { return _m.TransmitEnabled; }
			set 
			{
				if (_m.TransmitEnabled != value)
				{
					// As in the SERDES setters, the capture check applies only to a real change,
					// and the model is updated before HWTransmitEnabled reads it back.
					if ( _linkController.IsCMCapturing() || _linkController.IsUplinkCapturing() )
					{
						throw new ApplicationException("Cannot enable/disable transmit during a uplink capture or a C&M receive.");
					}
					_m.TransmitEnabled = value;
					HWTransmitEnabled(); 
				}
			}
		}

		private void HWTransmitEnabled()
		{
			if ( _serdes as PmcSerdesController != null )
			{
				_hgController.Sfp1Enable = TransmitEnabled;
			}
			else
			{
				_hgController.Sfp2Enable = TransmitEnabled;
			}
		}

		public RateOption Rate
		{
			get { return _m.Rate; }
			set 
			{
				if (_m.Rate != value)
				{
					if ( _linkController.IsCMCapturing() || _linkController.IsUplinkCapturing() )
					{
						throw new ApplicationException("Cannot set the receiver bandwidth during a uplink capture or a C&M receive.");
					}
					_m.Rate = value;
					HWRate();
				}
			}
		}

		private void HWRate()
		{
			if ( _serdes as PmcSerdesController != null )
			{
				// The stored RateOption is passed to the selected port's rate setting unchanged.
				_hgController.Sfp1Rate = Rate;
			}
			else
			{
				_hgController.Sfp2Rate = Rate;
			}
		}

		public bool Connected
		{
			get { return _m.Connected; }
			set 
			{
				// Status setters skip the capture check and touch no hardware; they update the
				// model only when the value changes.
				if ( _m.Connected != value )
				{
					_m.Connected = value;
				}
			}
		}

		
		public bool RXLos
		{
			get { return _m.RXLos; }
			set 
			{
				if (_m.RXLos != value)
				{
					_m.RXLos = value;
				}
			}
		}

		public bool TXFault
		{
			get { return _m.TXFault; }
			set 
			{
				if (_m.TXFault != value)
				{
					_m.TXFault = value;
				}
			}
		}

		/// <summary>
		/// Exposes the owned SERDES controller so callers can reach its settings.
		/// </summary>
		public SerdesController GetSerdes()
		{
			return _serdes;
		}
	}
}
