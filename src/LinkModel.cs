using System.Xml.Serialization;
using Agilent.BasebandStudio.N5103.Hardware;
using Agilent.BasebandStudio.N5103.CommonUtilities;


namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// This model holds all info pertaining to a link to a remote unit. 
	/// </summary>
	public class LinkModel : Model
	{

		#region Private member data
		/// <summary>
		/// Whether the reference clock is locked or not.
		/// </summary>
		private bool _referenceClockLock = false;

		/// <summary>
		/// LinkType type indicates the link type to use. Persisted.
		/// </summary>
		private LinkType _linkType = LinkType.Active;

		/// <summary>
		/// SetClearBit type indicates the reset. The default
		/// value is SetClearBit.clear. Persisted.
		/// </summary>
		private SetClearBit _requestREReset = SetClearBit.Clear;

		/// <summary>
		/// SetClearBit type indicates the rai alarm spec. The default
		/// value is SetClearBit.clear. Persisted.
		/// </summary>
		private SetClearBit _raiAlarmDL = SetClearBit.Clear;

		/// <summary>
		/// SetClearBit type indicates the sdi alarm. The default
		/// value is SetClearBit.clear. Persisted.
		/// </summary>
		private SetClearBit _sdiAlarm = SetClearBit.Clear;

		/// <summary>
		/// Sfp Module. The default value is SfpModuleOption.eOptics. persisted.
		/// </summary>
		private SfpModuleOption _sfpModule = SfpModuleOption.Optics;

		/// <summary>
		/// Reference clock source. The default value is InternalExternalType.eInternal. persisted.
		/// </summary>
		private InternalExternalType _referenceClockSource = InternalExternalType.Internal;

		/// <summary>
		/// Reference frequency source. The default value is InternalExternalType.eInternal. persisted.
		/// </summary>
		private InternalExternalType _referenceFrequencySource = InternalExternalType.Internal;

		/// <summary>
		/// External reference frequency. The default value is ReferenceFrequencyOption.e16384. persisted.
		/// </summary>
		private ReferenceFrequencyOption _externalReferenceFrequency = ReferenceFrequencyOption._16384;

		/// <summary>
		/// Current link setup state. Not persisted.
		/// </summary>
		private LinkSetupState _currentState = LinkSetupState.Unused;

		/// <summary>
		/// Total number of BFNs. Not persisted.
		/// </summary>
		private int _bfnCount = 0;

		/// <summary>
		/// SetClearBit type indicates the reset acknowledge. The default
		/// value is SetClearBit.clear. Not persisted.
		/// </summary>
		private SetClearBit _acknowledgeREReset = SetClearBit.Clear;

		/// <summary>
		/// SetClearBit type indicates the los alarm. The default
		/// value is SetClearBit.clear. Not persisted.
		/// </summary>
		private SetClearBit _losAlarm = SetClearBit.Clear;

		/// <summary>
		/// SetClearBit type indicates the lof alarm. The default
		/// value is SetClearBit.clear. Not persisted.
		/// </summary>
		private SetClearBit _lofAlarm = SetClearBit.Clear;

		/// <summary>
		/// SetClearBit type indicates the rai alarm. The default
		/// value is SetClearBit.clear. Not persisted.
		/// </summary>
		private SetClearBit _raiAlarm = SetClearBit.Clear;

		/// <summary>
		/// SetClearBit type indicates the view sdi alarm. The default
		/// value is SetClearBit.clear. Not persisted.
		/// </summary>
		private SetClearBit _viewSdiAlarm = SetClearBit.Clear;

		/// <summary>
		/// Plain field with no change event and no dirty flag; it is neither persisted nor reported
		/// as hardware status.
		/// </summary>
		private bool _isRec = true;

		#endregion

		#region Public constructor
		/// <summary>
		/// Link model constructor
		/// </summary>
		public LinkModel()
		{
		}
		#endregion

		/// <summary>
		/// Copies only the persisted settings; status fields such as alarms, BFN count, clock lock
		/// and current state keep their own values. Throws NullReferenceException if m is not a
		/// LinkModel.
		/// </summary>
		public override void Copy( Model m )
		{
			// Cast note: we know this will be cast to the same as this object.
			LinkModel c = m as LinkModel;
			_linkType						= c._linkType;
			_requestREReset					= c._requestREReset;
			_raiAlarmDL						= c._raiAlarmDL;
			_sdiAlarm						= c._sdiAlarm;
			_sfpModule						= c._sfpModule;
			_referenceClockSource			= c._referenceClockSource;
			_referenceFrequencySource		= c._referenceFrequencySource;
			_externalReferenceFrequency		= c._externalReferenceFrequency;
			
			// Raises a single ModelCopy event instead of one event per field; IsDirty is not set
			// here.
			ModelHasChanged( this, new ModelEventArgs( EventType.ModelCopy ) );
			// No need to throw up change events since the controller's copy calls all HW accessing methods
		}

		/// <summary>
		/// Persisted property -  link type
		/// </summary>
		[XmlElement("LinkType")]
		public LinkType LinkType
		{
			// Every persisted setter marks the model dirty and raises a change event even when the
			// value is unchanged.
			set	
				{ 
					_linkType = value;
					IsDirty = true; 
					ModelHasChanged( this, new LinkEventArgs( LinkParam.LinkType ) );
			
				}
			get { return _linkType; }
		}

		/// <summary>
		/// Persisted property -  indicate whether a reset request is to be sent
		///					  in every transmission frame
		/// </summary>
		[XmlElement("RequestREReset")]
		public SetClearBit RequestREReset
		{
			set	
				{ 
					// When set, a reset request goes out in every transmitted frame until cleared.
					_requestREReset = value;
					IsDirty = true; 
					ModelHasChanged( this, new LinkEventArgs( LinkParam.RequestREReset ) );
			
				}
			get { return _requestREReset; }
		}

		/// <summary>
		/// Persisted property -  Generate an SDI alarm 
		/// </summary>
		[XmlElement("SdiAlarm")]
		public SetClearBit SdiAlarm
		{
			set	
				{ 
					_sdiAlarm = value;
					IsDirty = true; 
					ModelHasChanged( this, new LinkEventArgs( LinkParam.SdiAlarm ) );
			
				}
			get { return _sdiAlarm; }
		}

		/// <summary>
		/// Persisted property -  Generate an RAI alarm 
		/// </summary>
		[XmlElement("RaiAlarmDL")]
		public SetClearBit RaiAlarmDL
		{
			// This setter reports LinkParam.RaiAlarmClear, not RaiAlarm; RaiAlarm belongs to the
			// received-alarm status property below.
			set	
				{ 
					_raiAlarmDL = value;
					IsDirty = true; 
					ModelHasChanged( this, new LinkEventArgs( LinkParam.RaiAlarmClear ) );
			
				}
			get { return _raiAlarmDL; }
		}

		/// <summary>
		/// Not persisted - link setup state
		/// </summary>
		[XmlIgnore]
		public LinkSetupState CurrentState
		{
			// Status setters below raise change events but never set IsDirty, so hardware updates
			// do not count as unsaved edits.
			set	
				{ 
					 _currentState = value;
					ModelHasChanged( this, new LinkEventArgs( LinkParam.LinkState ) );
			
				}
			get { return _currentState; }

		}

		/// <summary>
		/// Not persisted - BFN Count
		/// </summary>
		[XmlIgnore]
		public int BfnCount
		{
			// Updated from hardware and never saved to XML.
			set	
				{ 
					_bfnCount = value;
					ModelHasChanged( this, new LinkEventArgs( LinkParam.BfnCount ) );
			
				}
			get { return _bfnCount; }
		}

		/// <summary>
		/// Not persisted - whether the Link has Received an reference reset acknowledge
		/// </summary>
		[XmlIgnore]
		public SetClearBit AcknowledgeREReset
		{
			set	
				{ 
					_acknowledgeREReset = value;
					ModelHasChanged( this, new LinkEventArgs( LinkParam.AcknowledgeREReset ) );
			
				}
			get { return _acknowledgeREReset; }
		}

		/// <summary>
		/// Not persisted - Generate an LOS alarm
		/// </summary>
		[XmlIgnore]
		public SetClearBit LosAlarm
		{
			set	
				{ 
					_losAlarm = value;
					ModelHasChanged( this, new LinkEventArgs( LinkParam.LosAlarm ) );
			
				}
			get { return _losAlarm; }
		}

		/// <summary>
		/// Not persisted - Generate an LOF alarm
		/// </summary>
		[XmlIgnore]
		public SetClearBit LofAlarm
		{
			set	
				{ 
					_lofAlarm = value;
					ModelHasChanged( this, new LinkEventArgs( LinkParam.LofAlarm ) );
			
				}
			get { return _lofAlarm; }
		}

		/// <summary>
		/// Not persisted - Generate an RAI alarm
		/// </summary>
		[XmlIgnore]
		public SetClearBit RaiAlarm
		{
			set	
				{ 
					_raiAlarm = value;
					ModelHasChanged( this, new LinkEventArgs( LinkParam.RaiAlarm ) );
			
				}
			get { return _raiAlarm; }
		}

		/// <summary>
		/// Not persisted - whether an SDI alarm was received
		/// </summary>
		[XmlIgnore]
		public SetClearBit ViewSdiAlarm
		{
			set	
				{ 
					_viewSdiAlarm = value;
					ModelHasChanged( this, new LinkEventArgs( LinkParam.ViewSdiAlarm ) );
			
				}
			get { return _viewSdiAlarm; }
		}

		/// <summary>
		/// Persisted property - SFP module selection
		/// </summary>
		[XmlElement("SfpModule")]
		public SfpModuleOption SfpModule
		{
			// Reported as LinkParam.Rf, so listeners treat a module change as a front-end change.
			set	
				{ 
					_sfpModule = value;
					IsDirty = true; 
					ModelHasChanged( this, new LinkEventArgs( LinkParam.Rf ) );
			
				}
			get { return _sfpModule; }
		}

		/// <summary>
		/// Persisted property - clock source
		/// </summary>
		[XmlElement("ReferenceClockSource")]
		public InternalExternalType ReferenceClockSource
		{
			set	
				{ 
					_referenceClockSource = value;
					IsDirty = true; 
					ModelHasChanged( this, new LinkEventArgs( LinkParam.ReferenceClockSource ) );
			
				}
			get { return _referenceClockSource; }
		}

		/// <summary>
		/// Persisted property - reference frequency source
		/// </summary>
		[XmlElement("ReferenceFrequencySource")]
		public InternalExternalType ReferenceFrequencySource
		{
			set	
				{ 
					_referenceFrequencySource = value;
					IsDirty = true; 
					ModelHasChanged( this, new LinkEventArgs( LinkParam.ReferenceFrequencySource ) );
			
				}
			get { return _referenceFrequencySource; }
		}

		/// <summary>
		/// Persisted property - reference frequency type
		/// </summary>
		[XmlElement("ExternalReferenceFrequency")]
		public ReferenceFrequencyOption ExternalReferenceFrequency
		{
			set	
				{ 
					// Used only when ReferenceFrequencySource is External; the value is kept
					// either way so it survives switching sources.
					_externalReferenceFrequency = value;
					IsDirty = true; 
					ModelHasChanged( this, new LinkEventArgs( LinkParam.ExternalReferenceFrequency ) );
			
				}
			get { return _externalReferenceFrequency; }
		}

		/// <summary>
		/// Not persisted - report if clock is locked
		/// </summary>
		[XmlIgnore]
		public bool ReferenceClockLock
		{
			set	
				{ 
					 _referenceClockLock = value;
					ModelHasChanged( this, new LinkEventArgs( LinkParam.ReferenceClockLock ) );
			
				}
			get { return _referenceClockLock; }
		}

		/////////////---Not containing HW status fields---////////////

		[XmlIgnore]
		public bool IsRec
		{
			get { return _isRec; }
			set { _isRec = value; }
		}
	}
}
