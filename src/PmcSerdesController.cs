/*
 * Drives the first SERDES port on the PMC optics path. Each setter checks that the link is idle,
 * then keeps its PmcSerdesModel and the hardware controller in step. The model built in the
 * constructor is shared with the base class through _m, so base loopback and enable writes land on
 * the same object and go to Serdes1. PostLoad replays every stored setting to hardware after a
 * load, so SetHardwareSystem must have supplied _hgController before then.
 */
using System;
using Agilent.BasebandStudio.N5103.Hardware;
using Agilent.BasebandStudio.N5103.CommonUtilities;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Summary description for PmcSerdesController.
	/// </summary>
	public class PmcSerdesController : SerdesController
	{

		private PmcSerdesModel _pm = null;
	
		public PmcSerdesController( LinkController lc ) : base ( lc )
		{
			// Registering one instance as both _m and ControllerModel lets the base-class code and
			// the framework's load, save and dirty tracking all see the same model.
			_pm = new PmcSerdesModel();
			_m = _pm;
			ControllerModel = _pm;
			
			_linkController = lc;
		}

		public override void PostLoad()
		{
			// Enable and loopback go to hardware first, then bit rate, equalization, pre-emphasis
			// and amplitude, all read from the stored model.
			base.PostLoad();
			HWBitRate(_pm.BitRate);
			HWEqualizationEnabled();
			HWPreEmphasisEnabled();
			HWPreEmphasisLevel();
		}

		public PmcBitRate BitRate
		{
			get { return _pm.BitRate; }
			set 
			{
				if (_pm.BitRate != value)
				{
					if ( _linkController.IsLinkConnected() )
					{
						throw new ApplicationException("Cannot change the bit rate while the link is connected");
					}
					// Hardware is written before the model, so if this call throws, the stored
					// rate and its change event are left untouched.
					HWBitRate(value); 
					_pm.BitRate = value;
				}
			}
		}

		internal void HWBitRate(PmcBitRate val)
		{
			// Only R1228_8 maps to Rate.G1228_8; every other PmcBitRate value falls through to
			// Rate.G2457_6.
			if(val==PmcBitRate.R1228_8)
			{
				_hgController.LinkRate = Rate.G1228_8;
				_hgController.SetTimingMeasurementClock(SfpModuleOption.OpticsPmc, Rate.G1228_8);
			}
			else
			{
				_hgController.LinkRate = Rate.G2457_6;
				_hgController.SetTimingMeasurementClock(SfpModuleOption.OpticsPmc, Rate.G2457_6);
			}
		}

		public bool PreEmphasisEnabled
		{
			get { return _pm.PreEmphasisEnabled; }
			set 
			{
				if (_pm.PreEmphasisEnabled != value)
				{
					if ( _linkController.IsCMCapturing() || _linkController.IsUplinkCapturing() )
					{
						throw new ApplicationException("Cannot enable/disable preemphasis during a uplink capture or a C&M receive.");
					}
					// The model is updated before the hardware write because HWPreEmphasisEnabled
					// reads the new value back through the property.
					_pm.PreEmphasisEnabled = value;
					HWPreEmphasisEnabled(); 
				}
			}
		}

		private void HWPreEmphasisEnabled()
		{
			_hgController.Serdes1DspPreEmp = PreEmphasisEnabled;
		}

		public int AmplitudeControl
		{
			get { return _pm.AmplitudeControl; }
			set 
			{
				if (_pm.AmplitudeControl != value)
				{
					if ( _linkController.IsCMCapturing() || _linkController.IsUplinkCapturing() )
					{
						throw new ApplicationException("Cannot change the amplitude control during a uplink capture or a C&M receive.");
					}
					_pm.AmplitudeControl = value;
					HWPreEmphasisLevel(); 
				}
			}
		}

		private void HWPreEmphasisLevel()
		{
			_hgController.AmplitudeControl = this.AmplitudeControl;
		}

		public bool EqualizationEnabled
		{
			get { return _pm.EqualizationEnabled; }
			set 
			{
				if (_pm.EqualizationEnabled != value)
				{
					if ( _linkController.IsCMCapturing() || _linkController.IsUplinkCapturing() )
					{
						throw new ApplicationException("Cannot enable/disable equalization during a uplink capture or a C&M receive.");
					}
					_pm.EqualizationEnabled = value;
					HWEqualizationEnabled(); 
				}
			}
		}

		private void HWEqualizationEnabled()
		{
			_hgController.Serdes1DspEqualization = EqualizationEnabled;
		}

		public bool RXFault
		{
			get { return _pm.RXFault; }
			set 
			{
				if (_pm.RXFault != value)
				{
					// Fault flags are status only: they update the model and raise its event, but
					// touch no hardware and skip the capture check.
					_pm.RXFault = value;
				}
			}
		}

		public bool TXFault
		{
			get { return _pm.TXFault; }
			set 
			{
				if (_pm.TXFault != value)
				{
					_pm.TXFault = value;
				}
			}
		}
	
	}
}
