/*
 * Keeps a CPRI link model in step with a hardware controller and shows its state in a status
 * monitor. It owns two SFP controllers: the first uses a PMC SERDES and the second a TLK SERDES.
 * It listens to the selected SFP's model and to both SERDES models, and answers their changes by
 * refreshing status rows, redoing clock setup or raising rate events. Property setters write the
 * model and then push the value to hardware through the HW helpers, while HWStatusUpdateCommon
 * reads hardware back into the model. SetHardwareSystem has to run before any HW helper, and the
 * status IDs stay null until the StatusMonitorModel setter runs.
 */
using System;
using System.Xml;
using System.Threading;
using Agilent.BasebandStudio.N5103.Hardware;
using Agilent.BasebandStudio.N5103.CommonUtilities;
using Agilent.BasebandStudio.N5103.Uplink;

namespace Agilent.BasebandStudio.N5103.Link
{
	public class LinkController : Controller
	{
		/// <summary>
		/// Raised after a SERDES bit rate change, after Import, and on an SFP switch only when the
		/// resulting rate differs.
		/// </summary>
		public event LinkRateChangedHandler OnLinkRateChanged;
		/// <summary>
		/// Raised only from the CurrentState setter, and only while _isConnectMode is true.
		/// </summary>
		public event LinkStateChangedHandler OnLinkStateChanged;
		/// <summary>
		/// Raised at the end of HWStatusUpdateCommon when _sfpSerdesStatusChanged is true at that
		/// point.
		/// </summary>
		public event SfpSerdesStatusChangedEventHandler SfpSerdesStatusChanged;
		/// <summary>
		/// Raised last by the SfpModule setter, after hardware, clocks and status rows already
		/// reflect the new SFP.
		/// </summary>
		public event SfpSelectionChangedEventHandler SfpSelectionChanged;

		/// <summary>
		/// Holds the persisted link settings and the latest hardware readings; it is also handed to
		/// the base class as ControllerModel.
		/// </summary>
		private LinkModel _m = null;

		/// <summary>
		/// Index 0 is the PMC-based SFP and index 1 the TLK-based SFP; GetSfp maps SfpModuleOption
		/// onto these indexes.
		/// </summary>
		private SfpController[] _sfpControllers = null;
		/// <summary>
		/// Null until SetHardwareSystem is called; every HW helper dereferences it.
		/// </summary>
		private HgController _hgController = null;

		private UplinkController _uplinkController;

		// Status ID for the Model status.
		private string _currentStateStatusID = null;
		/// <summary>
		/// Each ID comes from Status.getID in AddStatusToMonitor and is the key later passed to
		/// UpdateStatus.
		/// </summary>
		private string _bfnCountStatusID = null;
		private string _acknowledgeREResetStatusID = null;
		private string _losAlarmStatusID = null;
		private string _lofAlarmStatusID = null;
		private string _raiAlarmStatusID = null;
		private string _sdiAlarmStatusID = null;

		// Status ID for sub controller's model
		private string _sfpConnectedStatusID = null;
		/// <summary>
		/// Keys for the SFP and SERDES rows, which StatusUpdate fills from live SFP state rather
		/// than from _m.
		/// </summary>
		private string _sfpRXLosStatusID = null;
		private string _sfpTXFaultStatusID = null;
		private string _serdes2RXLosStatusID = null;

		// Sub controller model changed event handler
		private ModelChangedHandler _sfpModelChangedHandler = null;
		/// <summary>
		/// The SERDES handlers stay attached to both SERDES models for the controller's lifetime;
		/// only the SFP handler is moved.
		/// </summary>
		private ModelChangedHandler _serdes1ModelChangedHandler = null;
		private ModelChangedHandler _serdes2ModelChangedHandler = null;

		/// <summary>
		/// Shown for SFP rows while the module is disconnected, and for the SERDES row unless the
		/// second SFP is selected and connected.
		/// </summary>
		private static string NA = "Not Available";
		/// <summary>
		/// LinkStateToString indexes this table; slots 4 and 5 are reached through explicit checks
		/// for the passive and active states.
		/// </summary>
		private static string[] s_linkStates = {"Reset State",
				 		                  "L1 Synchronization",
						                  "Protocol Setup",
						                  "L2 Setup",
						                  "Passive Mode",
						                  "Active Mode" }; 

		private static IAsyncResult _asyncLinkStatus = null;
		/// <summary>
		/// Set at the start of ConnectLink and cleared at the end of DisconnectLink; it blocks
		/// configuration changes and gates OnLinkStateChanged.
		/// </summary>
		private bool _isConnectMode = false;
		private bool _isCMCapturing = false;
		private bool _isPlaying = false;
		private string _referenceClockLockStatusID = null;
		/// <summary>
		/// Cleared near the start of each poll in HWStatusUpdateCommon and checked at its end, so
		/// only changes flagged in between, such as any from the selected SFP's HWStatusUpdate,
		/// raise SfpSerdesStatusChanged.
		/// </summary>
		private bool _sfpSerdesStatusChanged = false;

		/// <summary>
		/// Together these detect a stalled BFN: a count seen unchanged on three polls after the one
		/// that stored it drops the link.
		/// </summary>
		private int _prevBfnCount;
		private int _dupBfnCount = 0;

		/// <summary>
		/// Builds the model and both SFPs and hooks the change handlers; the hardware controller is
		/// still null here, so SetHardwareSystem must follow before anything touches hardware.
		/// </summary>
		public LinkController(UplinkController uc) 
		{
			_m = new LinkModel();
			ControllerModel = _m;

			_sfpControllers = new SfpController[2];
			_sfpControllers[0] = new SfpController(new PmcSerdesController(this), this);
			_sfpControllers[1] = new SfpController(new TlkSerdesController(this), this);

			_sfpModelChangedHandler = new ModelChangedHandler(OnSfpModelChanged);
			// Only the selected SFP's model is watched. The SfpModule setter, Reset and Import move
			// this handler when the selection changes.
			GetSfp(SfpModule).ControllerModel.OnModelChanged += _sfpModelChangedHandler;

			// SERDES handlers are attached for both SFPs, not just the selected one, and
			// ClockSetup then works from whichever SFP is selected.
			_serdes1ModelChangedHandler = new ModelChangedHandler(OnSerdes1ModelChanged);
			_sfpControllers[0].GetSerdes().ControllerModel.OnModelChanged += _serdes1ModelChangedHandler;
			_serdes2ModelChangedHandler = new ModelChangedHandler(OnSerdes2ModelChanged);
			_sfpControllers[1].GetSerdes().ControllerModel.OnModelChanged += _serdes2ModelChangedHandler;

			_uplinkController = uc;
		}

		/// <summary>
		/// Stores the C&amp;M receive state for IsCMCapturing.
		/// </summary>
		public void OnCAndMReceiveActiveChanged(object sender, CAndMReceiveActiveChangedEventArgs ea)
		{
			_isCMCapturing = ea.IsActive();
		}

		/// <summary>
		/// Start and Stop only toggle the flag that IsUplinkCapturing combines with the uplink
		/// controller's state.
		/// </summary>
		public void Start()
		{
			_isPlaying = true;
		}

		public void Stop()
		{
			_isPlaying = false;
		}

		internal bool IsCMCapturing()
		{
			return _isCMCapturing;
		}

		/// <summary>
		/// True only while playing and while the uplink controller reports an operating state of
		/// true.
		/// </summary>
		internal bool IsUplinkCapturing()
		{
			return _isPlaying && _uplinkController.OperatingState;
		}

		// Handle message/status display controllers.
		public override MessageMonitorModel MessageMonitorModel
		{
			get { return base.MessageMonitorModel; }
			// Hands the same message monitor to both SFPs so their messages reach the same place
			// as this controller's.
			set
			{
				base.MessageMonitorModel = value;

				_sfpControllers[0].MessageMonitorModel = value;
				_sfpControllers[1].MessageMonitorModel = value;
			}
		}

		public override StatusMonitorModel StatusMonitorModel
		{
			get { return base.StatusMonitorModel; }
			// Propagates the monitor to both SFPs and then builds this controller's rows; each
			// assignment creates a new set of rows on the assigned monitor and replaces the stored
			// IDs.
			set
			{
				base.StatusMonitorModel = value;

				_sfpControllers[0].StatusMonitorModel = value;
				_sfpControllers[1].StatusMonitorModel = value;

				AddStatusToMonitor();
			}
		}

		/// <summary>
		/// Builds four row groups. Connection rows take their starting values from the model, SFP
		/// and SERDES rows start empty and are filled through StatusUpdate, and the clock row shows
		/// Locked or Unlocked.
		/// </summary>
		private void AddStatusToMonitor()
		{
			Status s;

			// "1. Connection Status" status group
			string groupName = "1. Connection Status";
			String CurrentStateDesc = "The current state in the link setup sequence.";
			String BfnCountDesc = "Running count of BFNs (NodeB Frame Numbers)." 
				+ "  This number should be in the range of 0–4095.";
			String AcknowledgeREResetDesc = "If this bit is set that means the request for RE to reset has been acknowledge by the RE.";
			String LosAlarmDesc = "LOS (Loss of Signal) bit is set when at least 16 8B/10B violations occur among a whole hyperframe.";
			String LofAlarmDesc = "LOF (Loss of Frame) bit is set when the hyperframe alignment cannot be achieved or is lost.";
			String RaiAlarmDesc = "RAI (Remote Alarm Indication) bit is set when any errors, including LOS and LOF, that are linked to CPRI transceiver occur.";
			String SdiAlarmDesc = "SDI (SAP Defect Indication) bit is set by the REC to inform the RE not to use link for SAPs.";

			// Values come through the public properties, so they show whatever the model held
			// before the monitor was attached.
			Status currentStateStatus = new Status( groupName, "Current State", CurrentStateDesc, CurrentState.ToString()); 
			_currentStateStatusID = currentStateStatus.getID(); 
		
			Status bfnCountStatus = new Status( groupName, "BFN Count", BfnCountDesc, BfnCount.ToString()); 
			_bfnCountStatusID = bfnCountStatus.getID(); 
		
			Status acknowledgeREResetStatus = new Status( groupName, "Acknowledge RE Reset, Uplink L1 Bit", AcknowledgeREResetDesc, AcknowledgeREReset.ToString()); 
			_acknowledgeREResetStatusID = acknowledgeREResetStatus.getID(); 
		
			Status losAlarmStatus = new Status( groupName, "LOS Alarm", LosAlarmDesc, LosAlarm.ToString()); 
			_losAlarmStatusID = losAlarmStatus.getID(); 
		
			Status lofAlarmStatus = new Status( groupName, "LOF Alarm", LofAlarmDesc, LofAlarm.ToString()); 
			_lofAlarmStatusID = lofAlarmStatus.getID(); 
		
			Status raiAlarmStatus = new Status( groupName, "RAI Alarm", RaiAlarmDesc, RaiAlarm.ToString()); 
			_raiAlarmStatusID = raiAlarmStatus.getID(); 
		
			Status sdiAlarmStatus = new Status( groupName, "SDI Alarm", SdiAlarmDesc, SdiAlarm.ToString()); 
			_sdiAlarmStatusID = sdiAlarmStatus.getID(); 
		
			// Add above status into status display for RE controller page.
			StatusMonitorModel.AddStatus(currentStateStatus);
			StatusMonitorModel.AddStatus(bfnCountStatus);
			StatusMonitorModel.AddStatus(acknowledgeREResetStatus);
			StatusMonitorModel.AddStatus(losAlarmStatus);
			StatusMonitorModel.AddStatus(lofAlarmStatus);
			StatusMonitorModel.AddStatus(raiAlarmStatus);
			StatusMonitorModel.AddStatus(sdiAlarmStatus);

			// "2. SFP Module Status" status group
			groupName = "2. SFP Module Status";
			String sfpConnectedDesc = "Indicate whether the SFP module is present.";
			String sfpRXLosDesc = "Loss of signal.";
			String sfpTXFaultDesc = "Transmitter fault indication.";

			Status sfpConnectedStatus = new Status(groupName, "Module", sfpConnectedDesc, "");
			_sfpConnectedStatusID = sfpConnectedStatus.getID();

			Status sfpRXLosStatus = new Status(groupName, "RX LOS", sfpRXLosDesc, "");
			_sfpRXLosStatusID = sfpRXLosStatus.getID();

			Status sfpTXFaultStatus = new Status(groupName, "TX Fault", sfpTXFaultDesc, "");
			_sfpTXFaultStatusID = sfpTXFaultStatus.getID();

			StatusMonitorModel.AddStatus(sfpConnectedStatus);
			StatusMonitorModel.AddStatus(sfpRXLosStatus);
			StatusMonitorModel.AddStatus(sfpTXFaultStatus);

			// Run only after their IDs are stored, because StatusUpdate picks its branch by
			// comparing IDs.
			StatusUpdate(_sfpConnectedStatusID);
			StatusUpdate(_sfpRXLosStatusID);
			StatusUpdate(_sfpTXFaultStatusID);

			// "3. SFP #2 SERDES" status group
			groupName = "3. SFP #2 SERDES";
			String serdes2RXLosDesc = "Loss of signal.";

			// The local s is reused for groups 3 and 4; only the ID needs to outlive the row
			// object.
			s = new Status(groupName, "SERDES RX LOS", serdes2RXLosDesc, "");
			_serdes2RXLosStatusID = s.getID();

			StatusMonitorModel.AddStatus(s);
			StatusUpdate(_serdes2RXLosStatusID);

			// "4. Reference Clock" status group
			groupName = "4. Reference Clock";
			string referenceClockLockDesc = "Indicate whether the reference clock is locked or unlocked.";

			s = new Status (groupName, "Reference Clock Lock", referenceClockLockDesc, ReferenceClockLock ? "Locked" : "Unlocked");
			_referenceClockLockStatusID = s.getID();

			StatusMonitorModel.AddStatus (s);
		}
	
		/// <summary>
		/// Picks a branch by comparing the ID with the stored SFP and SERDES IDs; any other ID,
		/// including connection-group IDs, changes nothing.
		/// </summary>
		private void StatusUpdate(string statusID)
		{
			SfpController sc = GetSfp (_m.SfpModule);
			if (statusID == _sfpConnectedStatusID)
			{
				StatusMonitorModel.UpdateStatus(statusID, sc.Connected?"Connected":"Disconnected");
			}
			else if (statusID == _sfpRXLosStatusID)
			{
				if (sc.Connected == false)
					StatusMonitorModel.UpdateStatus(statusID, NA);
				else
					StatusMonitorModel.UpdateStatus(statusID, sc.RXLos?"RX Signal Lost":"RX Signal Connected");
			}
			else if (statusID == _sfpTXFaultStatusID)
			{
				if (sc.Connected == false)
					StatusMonitorModel.UpdateStatus(statusID, NA);
				else
					StatusMonitorModel.UpdateStatus(statusID, sc.TXFault?"Fault":"Normal");
			}
			else if (statusID == _serdes2RXLosStatusID)
			{
				// For example, with the first SFP selected, or the second selected but
				// disconnected, this row shows Not Available.
				if (SfpModule == SfpModuleOption.Second 
					&& sc.Connected == true)
				{
					// The cast holds because the constructor built index 1 around a
					// TlkSerdesController.
					TlkSerdesController ssc = (TlkSerdesController)_sfpControllers[1].GetSerdes();
					StatusMonitorModel.UpdateStatus(statusID, ssc.RXLos?"RX Signal Lost":"RX Signal Connected");
				}
				else
					StatusMonitorModel.UpdateStatus(statusID, NA);
			}
		}

		/// <summary>
		/// Only SfpEventArgs carrying Connected, RXLos or TXFault are acted on; each of these
		/// refreshes the matching rows and flags _sfpSerdesStatusChanged for the next poll check.
		/// </summary>
		private void OnSfpModelChanged(object sender, EventArgs e)
		{
			if (e is SfpEventArgs)
			{
				SfpParam param = ((SfpEventArgs)e).ParamChanged;

				if (param == SfpParam.Connected)
				{
					StatusUpdate(_sfpConnectedStatusID);
					StatusUpdate(_sfpRXLosStatusID);
					StatusUpdate(_sfpTXFaultStatusID);

					// The SERDES row depends on connection only when the second SFP is selected;
					// otherwise it already shows Not Available.
					if (SfpModule == SfpModuleOption.Second)
						StatusUpdate(_serdes2RXLosStatusID);

					_sfpSerdesStatusChanged = true;
				}
				else if (param == SfpParam.RXLos)
				{
					StatusUpdate(_sfpRXLosStatusID);

					_sfpSerdesStatusChanged = true;
				}
				else if (param == SfpParam.TXFault)
				{
					StatusUpdate(_sfpTXFaultStatusID);

					_sfpSerdesStatusChanged = true;
				}
			}
		}

		/// <summary>
		/// A PMC bit rate change redoes clock setup for the selected SFP and announces the
		/// resulting line rate, which GetLineBitRate reads from the selected SFP, not necessarily
		/// this one.
		/// </summary>
		private void OnSerdes1ModelChanged(object sender, EventArgs e)
		{
			if (e is PmcSerdesEventArgs)
			{
				PmcSerdesParam param = ((PmcSerdesEventArgs)e).ParamChanged;

				if (param == PmcSerdesParam.BitRate)
				{
					ClockSetup();

					if (OnLinkRateChanged != null)
						OnLinkRateChanged(this, new LinkRateEventArgs(GetLineBitRate()));
				}
			}
		}

		/// <summary>
		/// RXLos and BitRate are tested by two separate ifs; each event carries one ParamChanged,
		/// so at most one branch runs.
		/// </summary>
		private void OnSerdes2ModelChanged(object sender, EventArgs e)
		{
			if(e is TlkSerdesEventArgs)
			{
				TlkSerdesParam param = ((TlkSerdesEventArgs)e).ParamChanged;
				if (param == TlkSerdesParam.RXLos)
				{
					StatusUpdate(_serdes2RXLosStatusID);

					_sfpSerdesStatusChanged = true;
				}
				if (param == TlkSerdesParam.BitRate)
				{
					ClockSetup();

					if (OnLinkRateChanged != null)
						OnLinkRateChanged(this, new LinkRateEventArgs(GetLineBitRate()));
				}
			}
		}

		// IsRec.
		public bool IsRec
		{
			get { return _m.IsRec; }
			// Writes the model and the hardware only when the value changes.
			set
			{
				if(_m.IsRec != value)
				{
					_m.IsRec = value;
					HWIsRec();
				}
			}
		}
		private void HWIsRec()
		{
			_hgController.IsRec = IsRec;
		}

		/// <summary>
		/// Derives the SERDES type from the selected SFP's SERDES class, PMC or otherwise TLK, and
		/// the reference frequency, which is ExtClock7680M_618M unless the source is External. It
		/// then programs the clocks, reapplies IsRec and reloads both SFPs. GetLineBitRate can
		/// throw before any hardware call.
		/// </summary>
		private void ClockSetup()
		{
			SerdesController sc = GetSfp(SfpModule).GetSerdes();
			SerdesType serdesType = SerdesType.TLK2711;
			
			if (sc is PmcSerdesController)
				serdesType = SerdesType.PMC;

			ReferenceFrequencyOption referenceFrequency = ReferenceFrequencyOption.ExtClock7680M_618M;

			if (ReferenceFrequencySource == InternalExternalType.External)
				referenceFrequency = ExternalReferenceFrequency;

			_hgController.ClockSetup(GetLineBitRate(), serdesType, 
				                     referenceFrequency, ReferenceFrequencySource, 
									 ReferenceClockSource);
			HWIsRec();

			PostLoadSFP();
		}

		/// <summary>
		/// Sets connect mode before polling so state changes during the wait raise
		/// OnLinkStateChanged. A simulated system returns at once with the mode set; otherwise the
		/// method releases reset and polls.
		/// </summary>
		public void ConnectLink()
		{
			_isConnectMode = true;

			if (_hgController is HgSimulated)
			{
				MessageMonitorModel.PostMessage(new Message(this, "Simulated system: connect link", DateTime.Now, MessageType.Information));
				return;
			}

			Message m = new Message(this, "Try to establish a CPRI link...", DateTime.Now, MessageType.Information);
			MessageMonitorModel.PostMessage(m);

			// False releases the link reset that PostLoad and DisconnectLink assert.
			HWLinkReset(false);
			HWStatusUpdate();
			CurrentState = _hgController.LinkState;

			int tryTimes;

			// Up to 8 checks one second apart, blocking the calling thread for up to about 8
			// seconds; a link reaching ActiveMode on the third check has slept twice. Any poll
			// that detects a stalled BFN can call DisconnectLink.
			for (tryTimes = 0; tryTimes < 8; tryTimes ++)
			{
				if(CurrentState == LinkSetupState.ActiveMode ||
					CurrentState == LinkSetupState.PassiveMode)
				{
					break;
				}
				Thread.Sleep(1000);
				HWStatusUpdate();
				CurrentState = _hgController.LinkState;
			}

			string linkStateMessage = "Current link state is " + LinkStateToString(CurrentState);
			m = new Message(this, linkStateMessage, DateTime.Now, MessageType.Information);
			MessageMonitorModel.PostMessage(m);

			// The alarm setters only latch Set, so clearing here and polling again leaves only
			// bits that are still raised.
			RefreshCurrentStatus();

			HWStatusUpdate();
		}

		/// <summary>
		/// Passive and active modes map to slots 4 and 5; any other state uses its numeric value as
		/// the index, which must lie within 0 to 5 or the lookup throws.
		/// </summary>
		private string LinkStateToString(LinkSetupState s)
		{
			if (s == LinkSetupState.ActiveMode)
				return s_linkStates[5];
			if (s == LinkSetupState.PassiveMode)
				return s_linkStates[4];
			return s_linkStates[(int)s];
		}

		/// <summary>
		/// Reports the software connect flag, not a hardware reading.
		/// </summary>
		public bool IsLinkConnected()
		{
			return _isConnectMode;
		}

		/// <summary>
		/// On hardware, asserts reset, waits 10 ms, polls, and clears connect mode last so the
		/// change to the reset state still raises OnLinkStateChanged.
		/// </summary>
		public void DisconnectLink()
		{
			if (_hgController is HgSimulated)
			{
				_isConnectMode = false;
				MessageMonitorModel.PostMessage(new Message(this, "Simulated system: disconnect link", DateTime.Now, MessageType.Information));
				return;
			}

			Message m = new Message(this, "Disconnect the existing CPRI link...", DateTime.Now, MessageType.Information);
			MessageMonitorModel.PostMessage(m);

			HWLinkReset(true);
			
			m = new Message(this, "Link disconnected.", DateTime.Now, MessageType.Information);
			MessageMonitorModel.PostMessage(m);

			Thread.Sleep(10);

			HWStatusUpdate();
			CurrentState = _hgController.LinkState;
        
			_isConnectMode = false;
		}

		// LinkReset.
		private void HWLinkReset(bool val)
		{
			_hgController.LinkReset = val;
		}

		/// <summary>
		/// First selects index 0 and every other option selects index 1.
		/// </summary>
		public SfpController GetSfp(SfpModuleOption i)
		{
			SfpController rc;
			if (i == SfpModuleOption.First)
				rc = _sfpControllers[0];
			else
				rc = _sfpControllers[1];
			return rc;
		}

		public SfpModuleOption SfpModule
		{
			get { return _m.SfpModule; }
			// Rejects a change while connected. It moves the SFP handler, programs hardware and
			// clocks for the new SFP, polls, refreshes the SFP and SERDES rows, reloads the SERDES
			// and raises events. For example, a switch from PMC at R2457_6 to TLK at R1228_8
			// raises OnLinkRateChanged with R1228_8.
			set
			{
				if (_m.SfpModule != value)
				{
					if (IsLinkConnected())
						throw new System.ApplicationException("Cannot change SFP selection while the link is connected.");

					SfpModuleOption oldModule = _m.SfpModule;
					SfpModuleOption newModule = value;
					// Read before the model changes because GetLineBitRate follows the current
					// selection.
					Rate oldBitrate = GetLineBitRate();

					// Unregister the link event handler for the current SFP.
					GetSfp(_m.SfpModule).ControllerModel.OnModelChanged -= 
						_sfpModelChangedHandler;

					_m.SfpModule = value;
					
					HWSfpModule();

					Console.WriteLine("Sfp changed:" + oldModule + "->" + newModule);

					// Regiester a new event handler for the new SFP.
					GetSfp(_m.SfpModule).ControllerModel.OnModelChanged += 
						_sfpModelChangedHandler;

					// Runs after the selection is stored so the serdes type and rate come from the
					// new SFP.
					ClockSetup();

					HWStatusUpdate();
					GetSfp(_m.SfpModule).HWStatusUpdate();

					StatusUpdate(_sfpConnectedStatusID);
					StatusUpdate(_sfpRXLosStatusID);
					StatusUpdate(_sfpTXFaultStatusID);
					StatusUpdate(_serdes2RXLosStatusID);

					GetSfp(_m.SfpModule).GetSerdes().PostLoad();

					Rate newBitrate = GetLineBitRate();

					if (oldBitrate != newBitrate && OnLinkRateChanged != null)
						OnLinkRateChanged(this, new LinkRateEventArgs(newBitrate));

					if (SfpSelectionChanged != null)
						SfpSelectionChanged(this, new SfpSelectionChangedEventArgs(oldModule, newModule));
				}
			}
		}
		/// <summary>
		/// Tells the hardware which SFP carries the link and sets the timing measurement clock for
		/// that SFP's line rate.
		/// </summary>
		private void HWSfpModule()
		{
			_hgController.LinkSfp = SfpModule;
			_hgController.SetTimingMeasurementClock(SfpModule, GetLineBitRate());
		}

		/// <summary>
		/// Both SFPs share this controller's hardware object.
		/// </summary>
		public void SetHardwareSystem(HgController c)
		{
			_hgController = c;
			_sfpControllers[0].SetHardwareSystem (_hgController);
			_sfpControllers[1].SetHardwareSystem (_hgController);
		}

		// Override.
		public override bool IsDirty()
		{
			bool ret = base.IsDirty();
			if(ret)
			{
				return ret;
			}

			for (int i = 0; i < _sfpControllers.Length; i++)
			{
				if (_sfpControllers[i].IsDirty())
				{
					ret = true;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Resets the model and both SFPs without touching hardware, then re-hooks the SFP handler
		/// because the reset may leave a different SFP selected.
		/// </summary>
		public override void Reset()
		{
			base.Reset();

			for (int i = 0; i < _sfpControllers.Length; i++)
				_sfpControllers[i].Reset();

			WatchSelectedSfp();
		}

		/// <summary>
		/// Puts the SFP change handler on the selected SFP only and refreshes the SFP rows from it,
		/// for when the selection changed through LinkModel.Copy rather than the SfpModule setter.
		/// </summary>
		private void WatchSelectedSfp()
		{
			// Removing from both first leaves exactly one subscription, on the selected SFP,
			// whichever one held it before; for a standard event, removing a handler that is not
			// attached does nothing.
			_sfpControllers[0].ControllerModel.OnModelChanged -= _sfpModelChangedHandler;
			_sfpControllers[1].ControllerModel.OnModelChanged -= _sfpModelChangedHandler;
			GetSfp(SfpModule).ControllerModel.OnModelChanged += _sfpModelChangedHandler;

			StatusUpdate(_sfpConnectedStatusID);
			StatusUpdate(_sfpRXLosStatusID);
			StatusUpdate(_sfpTXFaultStatusID);
			StatusUpdate(_serdes2RXLosStatusID);
		}

		/// <summary>
		/// Reads the base model, then SFP 0 and SFP 1 from the same reader, in the order Export
		/// writes them. It then re-hooks, pushes everything to hardware and announces the rate;
		/// failures are rethrown keeping only the message text.
		/// </summary>
		public override void Import(XmlReader r)
		{
			try
			{
				base.Import(r);

				for (int i = 0; i < _sfpControllers.Length; i++)
					_sfpControllers[i].Import(r);

				WatchSelectedSfp();

				PostLoad();

				if (OnLinkRateChanged != null)
					OnLinkRateChanged(this, new LinkRateEventArgs(GetLineBitRate()));
			}
			catch(Exception ex)
			{
				throw new Exception("Controller Failed to import. " + ex.Message);
			}
		}

		/// <summary>
		/// Holds the link in reset first, then reprograms clocks, SFP selection and the downlink
		/// bits from the model, reloads the SFPs and polls.
		/// </summary>
		public override void PostLoad()
		{
			HWLinkReset(true);		// Enter reset state when software reset.
			ClockSetup();
			HWSfpModule();
			HWRequestREReset();
			HWSdiAlarm();
			HWRaiAlarmDL();

			PostLoadSFP();

			HWStatusUpdate();
		}

		/// <summary>
		/// The unselected SFP loads first and the selected one last, so the selected SFP's settings
		/// are the last written to the shared hardware controller.
		/// </summary>
		private void PostLoadSFP()
		{
			if (_m.SfpModule == SfpModuleOption.First)
			{
				_sfpControllers[1].PostLoad();
				_sfpControllers[0].PostLoad();
			}
			else
			{
				_sfpControllers[0].PostLoad();
				_sfpControllers[1].PostLoad();
			}
		}

		/// <summary>
		/// Asks the hardware to refresh its link status before reading it; HWStatusUpdateSync skips
		/// that refresh and reads the values already held.
		/// </summary>
		public void HWStatusUpdate()
		{
			_hgController.LinkStatus();

			HWStatusUpdateCommon();
		}

		public void HWStatusUpdateSync()
		{
			HWStatusUpdateCommon();
		}

		/// <summary>
		/// Copies hardware readings into the model through the setters, so the alarm properties
		/// latch and the status rows refresh. It then checks for a stalled BFN, polls the selected
		/// SFP and raises SfpSerdesStatusChanged if anything was flagged.
		/// </summary>
		private void HWStatusUpdateCommon()
		{
			CurrentState = _hgController.LinkState;
			AcknowledgeREReset = Convert.ToBoolean(_hgController.RequestReResetUL) ? SetClearBit.Set : SetClearBit.Clear;
			ViewSdiAlarm = Convert.ToBoolean(_hgController.SdiAlarmUL) ? SetClearBit.Set : SetClearBit.Clear;
			BfnCount = (int)_hgController.LinkTxBfn;
			LosAlarm = Convert.ToBoolean(_hgController.LosAlarm) ? SetClearBit.Set : SetClearBit.Clear;
			LofAlarm = Convert.ToBoolean(_hgController.LofAlarm) ? SetClearBit.Set : SetClearBit.Clear;
			RaiAlarm = Convert.ToBoolean(_hgController.RaiAlarm) ? SetClearBit.Set : SetClearBit.Clear;
			ReferenceClockLock = _hgController.IsReferenceClockLocked;

			_sfpSerdesStatusChanged = false;

			// Uses enum ordering, so PassiveMode and every later state count. For example,
			// readings of 100 on four polls in PassiveMode give duplicate counts 1, 2 and 3, and
			// the fourth poll disconnects.
			if (CurrentState >= LinkSetupState.PassiveMode && _prevBfnCount == BfnCount)
			{
				_dupBfnCount ++;
				if (_dupBfnCount > 2)
					DisconnectLink();
			}
			else
			{
				_prevBfnCount = BfnCount;
				_dupBfnCount = 0;
			}
			GetSfp(SfpModule).HWStatusUpdate();

			if (_sfpSerdesStatusChanged == true
				&& SfpSerdesStatusChanged != null)
				SfpSerdesStatusChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Writes the base model and then SFP 0 and SFP 1, the order Import reads them in.
		/// </summary>
		public override void Export(XmlWriter w)
		{
			try
			{
				base.Export(w);

				for (int i = 0; i < _sfpControllers.Length; i++)
					_sfpControllers[i].Export(w);

			}
			catch(Exception ex)
			{
				throw new Exception("Controller Failed to export. " + ex.Message);
			}
		}

		// LinkType.
		public LinkType LinkType
		{
			get { return _m.LinkType; }
			// Rejects a change while connected; the value is stored in the model only, with no
			// hardware write here.
			set
			{
				if(_m.LinkType != value)
				{
					if (IsLinkConnected())
						throw new System.ApplicationException("Cannot change link type while the link is connected. Please disconnect the link first.");

					_m.LinkType = value;
				}
			}
		}

		public SetClearBit RequestREReset
		{
			get { return _m.RequestREReset; }
			// Like the other downlink bits, this writes hardware only on a change; PostLoad
			// rewrites it unconditionally.
			set
			{
				if(_m.RequestREReset != value)
				{
					_m.RequestREReset = value;
					HWRequestREReset();
				}
			}
		}
		private void HWRequestREReset()
		{
			// Convert.ToBoolean on an enum uses its underlying number, so any nonzero value writes
			// true.
			_hgController.RequestReResetDL = Convert.ToBoolean(RequestREReset);
		}

		public SetClearBit SdiAlarm
		{
			get { return _m.SdiAlarm; }
			set
			{
				if(_m.SdiAlarm != value)
				{
					_m.SdiAlarm = value;
					HWSdiAlarm();
				}
			}
		}
		private void HWSdiAlarm()
		{
			_hgController.SdiAlarmDL = Convert.ToBoolean(SdiAlarm);
		}

		public SetClearBit RaiAlarmDL
		{
			get { return _m.RaiAlarmDL; }
			set
			{
				if(_m.RaiAlarmDL != value)
				{
					_m.RaiAlarmDL = value;
					HWRaiAlarmDL();
				}
			}
		}
		private void HWRaiAlarmDL()
		{
			_hgController.RaiAlarmDL = Convert.ToBoolean(RaiAlarmDL);
		}

		// CurrentState.
		public LinkSetupState CurrentState
		{
			get { return _m.CurrentState; }
			// Updates the row with the enum name, and raises OnLinkStateChanged with the old and
			// new states only in connect mode.
			set
			{
				if(_m.CurrentState != value)
				{
					LinkSetupState old = _m.CurrentState;
					
					_m.CurrentState = value;

					StatusMonitorModel.UpdateStatus(_currentStateStatusID,
						_m.CurrentState.ToString());

					if(_isConnectMode == true && OnLinkStateChanged != null)
					{
						OnLinkStateChanged(this, 
							new LinkStateEventArgs(old, value));
					}
				}
			}
		}
		// BfnCount
		public int BfnCount
		{
			get { return _m.BfnCount; }
			// The row updates only when the count changes.
			set
			{
				if(_m.BfnCount != value)
				{
					_m.BfnCount = value;

					StatusMonitorModel.UpdateStatus(_bfnCountStatusID,
						_m.BfnCount.ToString());

				}
			}
		}
		// AcknowledgeREReset
		public SetClearBit AcknowledgeREReset
		{
			get { return _m.AcknowledgeREReset; }
			// Only a change to Set is accepted, so once seen the bit stays shown until
			// RefreshCurrentStatus clears the model field directly.
			set
			{
				if((_m.AcknowledgeREReset != value) && (SetClearBit.Set == value))
				{
					_m.AcknowledgeREReset = value;

					StatusMonitorModel.UpdateStatus(_acknowledgeREResetStatusID,
						_m.AcknowledgeREReset.ToString());

				}
			}
		}
		// ViewLOS
		public SetClearBit LosAlarm
		{
			get { return _m.LosAlarm; }
			// Latches like AcknowledgeREReset: a Clear reading from the hardware is ignored.
			set
			{
				if((_m.LosAlarm != value) && (SetClearBit.Set == value))
				{
					_m.LosAlarm = value;

					StatusMonitorModel.UpdateStatus(_losAlarmStatusID,
						_m.LosAlarm.ToString());

				}
			}
		}
		// ViewLOF
		public SetClearBit LofAlarm
		{
			get { return _m.LofAlarm; }
			// Latches on Set and ignores Clear, the same as LosAlarm.
			set
			{
				if((_m.LofAlarm != value) && (SetClearBit.Set == value))
				{
					_m.LofAlarm = value;

					StatusMonitorModel.UpdateStatus(_lofAlarmStatusID,
						_m.LofAlarm.ToString());

				}
			}
		}
		// ViewRAI
		public SetClearBit RaiAlarm
		{
			get { return _m.RaiAlarm; }
			// Latches on Set and ignores Clear, the same as LosAlarm.
			set
			{
				if((_m.RaiAlarm != value) && (SetClearBit.Set == value))
				{
					_m.RaiAlarm = value;

					StatusMonitorModel.UpdateStatus(_raiAlarmStatusID,
						_m.RaiAlarm.ToString());

				}
			}
		}
		// ViewSDIAlarm
		public SetClearBit ViewSdiAlarm
		{
			get { return _m.ViewSdiAlarm; }
			// Reads the uplink SDI bit; it is separate from SdiAlarm, which drives the downlink
			// bit, and shares that property's status row.
			set
			{
				if((_m.ViewSdiAlarm != value) && (SetClearBit.Set == value))
				{
					_m.ViewSdiAlarm = value;

					StatusMonitorModel.UpdateStatus(_sdiAlarmStatusID,
						_m.ViewSdiAlarm.ToString());

				}
			}
		}

		/// <summary>
		/// Maps the selected SERDES bit rate to a link Rate. TLK supports R614_4 and R1228_8.
		/// PMC supports R1228_8 and R2457_6. Any other value throws
		/// ApplicationException.
		/// </summary>
		public Rate GetLineBitRate()
		{
			// This default is always replaced or an exception is thrown. Any SERDES that is not
			// TLK is cast to PMC; for example, TLK at R614_4 yields Rate.R614_4.
			Rate rc = Rate.R1228_8;

			SerdesController sc = GetSfp(SfpModule).GetSerdes();
			if (sc is TlkSerdesController)
			{
				TlkBitRate bitrate = ((TlkSerdesController)sc).BitRate;
				if (bitrate == TlkBitRate.R614_4)
				{
					rc = Rate.R614_4;
				}
				else if (bitrate == TlkBitRate.R1228_8)
				{
					rc = Rate.R1228_8;  
				}
				else
				{
					throw new System.ApplicationException("Invalid Tlk bit rate:" + bitrate); 
				}
			}
			else
			{
				PmcBitRate bitrate = ((PmcSerdesController)sc).BitRate;
				if (bitrate == PmcBitRate.R1228_8)
				{
					rc = Rate.R1228_8;
				}
				else if (bitrate == PmcBitRate.R2457_6)
				{
					rc = Rate.R2457_6; 
				}
				else
				{
					throw new System.ApplicationException("Invalid Pmc bit rate:" + bitrate);
				}
			}

			return rc;
		}

		// ReferenceClockSource
		public InternalExternalType ReferenceClockSource
		{
			get { return _m.ReferenceClockSource; }
			// Rejects a change while connected. Choosing External first forces the frequency
			// source to Internal, so both sources are never external together; clocks are not
			// reprogrammed here.
			set
			{
				if (_m.ReferenceClockSource != value)
				{
					if (IsLinkConnected())
						throw new System.ApplicationException("Cannot change reference clock source when the link is connected");
					if (value == InternalExternalType.External)
						ReferenceFrequencySource = InternalExternalType.Internal;

					_m.ReferenceClockSource = value;
					HWReferenceClockSource();
				}
			}
		}
		private void HWReferenceClockSource()
		{
			_hgController.ReferenceClockSource = ReferenceClockSource;
		}

		// ReferenceFrequencySource
		public InternalExternalType ReferenceFrequencySource
		{
			get { return _m.ReferenceFrequencySource; }
			set
			{
				if (_m.ReferenceFrequencySource != value)
				{
					if (IsLinkConnected())
						throw new System.ApplicationException("Cannot change reference frequency source when the link is connected");

					// The external frequency is reset before the source switches, because the
					// ExternalReferenceFrequency setter refuses changes once the source is
					// Internal.
					if (value == InternalExternalType.Internal)
					{
						ExternalReferenceFrequency = ReferenceFrequencyOption.ExtClock7680M_618M;
						_m.ReferenceFrequencySource = value;
						HWReferenceFrequencySource();
					}
					else
					{
						// Going external forces the clock source to Internal; that setter does not
						// call back here, so the two setters cannot loop.
						ReferenceClockSource = InternalExternalType.Internal;
						_m.ReferenceFrequencySource = value;
						HWReferenceFrequencySource();
					}
				}
			}
		}
		private void HWReferenceFrequencySource()
		{
			_hgController.ReferenceFrequencySource = ReferenceFrequencySource;
		}

		// ExternalReferenceFrequency
		public ReferenceFrequencyOption ExternalReferenceFrequency
		{
			get { return _m.ExternalReferenceFrequency; }
			// Rejects a change while connected. With an internal source it posts a warning and
			// returns, even when the value is unchanged, because that check comes before the
			// equality check.
			set
			{
				if (IsLinkConnected())
					throw new System.ApplicationException("Cannot change external reference frequency when the link is connected");
				if (_m.ReferenceFrequencySource == InternalExternalType.Internal)
				{
					MessageMonitorModel.PostMessage(new Message(this, "Unable to change the reference frequency when reference frequency source is internal.", DateTime.Now, MessageType.Warning));
					return;
				}
				if (_m.ExternalReferenceFrequency != value)
				{
					_m.ExternalReferenceFrequency = value;
					HWExternalReferenceFrequency();
				}
			}
		}
		private void HWExternalReferenceFrequency()
		{
			_hgController.ReferenceFrequency = ExternalReferenceFrequency;
		}

		// ReferenceClockLock
		public bool ReferenceClockLock
		{
			get { return _m.ReferenceClockLock; }
			// The row text is Locked or Unlocked, matching the wording used when the row is
			// created.
			set
			{
				if (_m.ReferenceClockLock != value)
				{
					_m.ReferenceClockLock = value;

					StatusMonitorModel.UpdateStatus(_referenceClockLockStatusID,
						_m.ReferenceClockLock? "Locked" : "Unlocked");
				}
			}
		}

		/// <summary>
		/// Writes the model fields directly because the setters refuse Clear. It then repaints the
		/// rows, and the next poll latches any bit the hardware still reports.
		/// </summary>
		public void RefreshCurrentStatus()
		{
			_m.ViewSdiAlarm = SetClearBit.Clear;
			_m.RaiAlarm = SetClearBit.Clear;
			_m.LofAlarm = SetClearBit.Clear;
			_m.LosAlarm = SetClearBit.Clear;
			_m.AcknowledgeREReset = SetClearBit.Clear;

			StatusMonitorModel.UpdateStatus(_acknowledgeREResetStatusID, _m.AcknowledgeREReset.ToString());
			StatusMonitorModel.UpdateStatus(_losAlarmStatusID, _m.LosAlarm.ToString());
			StatusMonitorModel.UpdateStatus(_lofAlarmStatusID, _m.LofAlarm.ToString());
			StatusMonitorModel.UpdateStatus(_raiAlarmStatusID, _m.RaiAlarm.ToString());
			StatusMonitorModel.UpdateStatus(_sdiAlarmStatusID, _m.ViewSdiAlarm.ToString());
		}
	}
}
