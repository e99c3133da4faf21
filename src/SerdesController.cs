/*
 * Base SERDES controller that owns the loopback and enable settings. It picks the port by the
 * model's runtime type: a PmcSerdesModel drives Serdes1 and anything else drives Serdes2.
 * Subclasses assign _m, the link controller supplies the capture checks, and SetHardwareSystem
 * supplies _hgController, which must be set before PostLoad or any setter reaches hardware.
 */
using System;
using Agilent.BasebandStudio.N5103.Hardware;
using Agilent.BasebandStudio.N5103.CommonUtilities;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Summary description for SerdesController.
	/// </summary>
	public class SerdesController : Controller
	{
		protected SerdesModel _m = null;
		protected HgController _hgController = null;

		protected LinkController _linkController = null;

		internal SerdesController()
		{
		}
		
		public SerdesController( LinkController lc )
		{
			_linkController = lc;
		}

		public override void PostLoad()
		{
			HWEnabled();
			HWInternalLoopback();
		}

		/// <summary>
		/// Virtual hook that SfpController.HWStatusUpdate calls after refreshing SFP status; here
		/// it has no effect.
		/// </summary>
		internal virtual void HWStatusUpdate()
		{
			// Does nothing for Serdes.
		}

		public void SetHardwareSystem( HgController c )
		{
			_hgController = c;
		}

		/////////////////---Properties---/////////////////////////
		public Loopback InternalLoopback
		{
			get { return _m.InternalLoopback; }
			set 
			{
				if (_m.InternalLoopback != value)
				{
					// The capture check runs only when the value actually changes, so setting the
					// current value again never throws.
					if ( _linkController.IsCMCapturing() || _linkController.IsUplinkCapturing() )
					{
						throw new ApplicationException("Cannot set loopback on/off during a uplink capture or a C&M receive.");
					}
					// The model is written first because HWInternalLoopback reads the new value
					// back through the property.
					_m.InternalLoopback = value;
					HWInternalLoopback(); 
				}
			}
		}

		private void HWInternalLoopback()
		{
			// Figure out the type of object through casting.
			if ( _m as PmcSerdesModel != null )
			{
				if( InternalLoopback == Loopback.Off )
				{
					_hgController.Serdes1Loopback = false;
				}
				else // == Loopback.On
				{
					_hgController.Serdes1Loopback = true;
				}
			}
			else
			{
				if (InternalLoopback == Loopback.Off)
				{
					_hgController.Serdes2Loopback = false;
				}
				else // == Loopback.On
				{
					_hgController.Serdes2Loopback = true;
				}
			}
		}

		public bool Enabled
		{
			get { return _m.Enabled; }
			set 
			{
				if (_m.Enabled != value)
				{
					if ( _linkController.IsCMCapturing() || _linkController.IsUplinkCapturing() )
					{
						throw new ApplicationException("Cannot enable/disable the SERDES during a uplink capture or a C&M receive.");
					}
					_m.Enabled = value;
					HWEnabled(); 
				}
			}
		}

		/// <summary>
		/// Enabled is read from _m, so this pushes whatever the model holds, both on PostLoad
		/// replay and after a setter change.
		/// </summary>
		internal void HWEnabled()
		{
			// Figure out the type of object through casting.
			if ( _m as PmcSerdesModel != null )
			{
				_hgController.Serdes1State = Enabled;
			}
			else
			{
				_hgController.Serdes2State = Enabled;
			}
		}

	}
}
