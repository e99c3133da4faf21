using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Agilent.BasebandStudio.N5103.CommonUtilities;
using Agilent.BasebandStudio.N5103.Hardware;
using Agilent.BasebandStudio.N5103.Link;
using Agilent.BasebandStudio.N5103.Uplink;
using Xunit;

namespace Link.Tests
{
	/// <summary>
	/// The link controller as a caller joins it, with the hardware stand-in playing the board.
	/// </summary>
	public class LinkControllerTests
	{
		/// <summary>
		/// The text the status rows show when a value can't be read, for example when no module is
		/// present.
		/// </summary>
		private const string NA = "Not Available";

		private HgController _hg = new HgController();
		private UplinkController _uc = new UplinkController();
		private LinkController _lc;
		private SfpController _sfp1;
		private SfpController _sfp2;
		private PmcSerdesController _pmc;
		private TlkSerdesController _tlk;

		public LinkControllerTests()
		{
			_lc = new LinkController(_uc);
			_lc.SetHardwareSystem(_hg);
			_lc.MessageMonitorModel = new MessageMonitorModel();
			_lc.StatusMonitorModel = new StatusMonitorModel();
			// SFP #1 comes with a PMC SERDES and SFP #2 with a TLK SERDES, so these casts fail if
			// that pairing changes.
			_sfp1 = _lc.GetSfp(SfpModuleOption.First);
			_sfp2 = _lc.GetSfp(SfpModuleOption.Second);
			_pmc = (PmcSerdesController)_sfp1.GetSerdes();
			_tlk = (TlkSerdesController)_sfp2.GetSerdes();
		}

		private string Row(string name)
		{
			// Single throws when no row or more than one row has the name, so a missing or
			// duplicated row fails the test here.
			return _lc.StatusMonitorModel.Statuses.Single(s => s.Name == name).Value;
		}

		private string LastMessage()
		{
			// Last throws on an empty list, so calling this before any message is posted fails the
			// test.
			return _lc.MessageMonitorModel.Messages.Last().Text;
		}

		private void Connect()
		{
			_hg.LinkState = LinkSetupState.ActiveMode;
			_lc.ConnectLink();
		}

		[Fact]
		public void PostLoad_PushesAllSettings_SelectedSfpLast()
		{
			// The TLK is set to half rate here so the LinkRate check below can show which SERDES
			// was written last.
			_tlk.BitRate = TlkBitRate.R614_4;
			_lc.RequestREReset = SetClearBit.Set;
			// These registers start at the opposite of what PostLoad should write, so each
			// assertion below proves a write actually happened.
			_hg.RequestReResetDL = false;
			_hg.Sfp1Enable = false;
			_hg.Serdes2State = false;
			_hg.IsReferenceClockLocked = true;

			_lc.PostLoad();

			Assert.True(_hg.LinkReset);
			Assert.Equal(SerdesType.PMC, _hg.ClockSetupSerdesType);
			Assert.Equal(Rate.R1228_8, _hg.ClockSetupRate);
			Assert.Equal(SfpModuleOption.First, _hg.LinkSfp);
			Assert.True(_hg.RequestReResetDL);
			Assert.True(_hg.Sfp1Enable);
			Assert.True(_hg.Serdes2State);
			// The TLK wrote half rate; the selected PMC, written last, leaves its own.
			Assert.Equal(Rate.R1228_8, _hg.LinkRate);
			Assert.Equal("Locked", Row("Reference Clock Lock"));
		}

		[Fact]
		public void StatusMonitor_HoldsFourGroups_FilledFromHardware()
		{
			int changes = 0;
			// Counts SfpSerdesStatusChanged events; one update with SFP #1's LOS set is expected
			// to raise exactly one.
			_lc.SfpSerdesStatusChanged += (s, e) => changes++;
			_hg.LinkState = LinkSetupState.PassiveMode;
			_hg.LinkTxBfn = 17;
			_hg.LosAlarm = true;
			_hg.SdiAlarmUL = true;
			_hg.Sfp1Present = true;
			_hg.Sfp1Los = true;
			_hg.IsReferenceClockLocked = true;

			_lc.HWStatusUpdate();

			// The four group names, in this order. The SFP #2 SERDES group is present even while
			// SFP #1 is selected, but its row reads Not Available.
			Assert.Equal(new[] { "1. Connection Status", "2. SFP Module Status", "3. SFP #2 SERDES", "4. Reference Clock" },
				_lc.StatusMonitorModel.Statuses.Select(s => s.Group).Distinct());
			Assert.Equal("PassiveMode", Row("Current State"));
			Assert.Equal("17", Row("BFN Count"));
			Assert.Equal("Set", Row("LOS Alarm"));
			Assert.Equal("Set", Row("SDI Alarm"));
			Assert.Equal("Clear", Row("LOF Alarm"));
			Assert.Equal("Connected", Row("Module"));
			Assert.Equal("RX Signal Lost", Row("RX LOS"));
			Assert.Equal("Normal", Row("TX Fault"));
			Assert.Equal(NA, Row("SERDES RX LOS"));
			Assert.Equal("Locked", Row("Reference Clock Lock"));
			Assert.Equal(1, changes);
		}

		[Fact]
		public void ConnectAndDisconnect_FollowTheLinkState()
		{
			LinkStateEventArgs seen = null;
			// Keeps only the most recent event args, so after the disconnect it holds the
			// Active-to-Unused change.
			_lc.OnLinkStateChanged += (s, e) => seen = e;

			Connect();

			Assert.True(_lc.IsLinkConnected());
			Assert.False(_hg.LinkReset);
			Assert.Equal(LinkSetupState.Unused, seen.GetPrevState());
			Assert.Equal(LinkSetupState.ActiveMode, seen.GetCurState());
			Assert.Contains("Current link state is Active Mode", _lc.MessageMonitorModel.Messages.Select(m => m.Text));

			_lc.DisconnectLink();

			Assert.False(_lc.IsLinkConnected());
			Assert.True(_hg.LinkReset);
			Assert.Equal(LinkSetupState.Unused, _lc.CurrentState);
			Assert.Equal(LinkSetupState.ActiveMode, seen.GetPrevState());
			Assert.Equal("Link disconnected.", LastMessage());
		}

		[Fact]
		public void SfpSelection_MovesClockRowsAndHandlerToTheNewSfp()
		{
			// Before switching, the TLK is given a rate the PMC doesn't have, so the rate event
			// can only carry R614_4 if it comes from the newly selected SFP.
			_tlk.BitRate = TlkBitRate.R614_4;
			Rate? rate = null;
			SfpSelectionChangedEventArgs selection = null;
			_lc.OnLinkRateChanged += (s, e) => rate = e.GetRate();
			_lc.SfpSelectionChanged += (s, e) => selection = e;
			// SFP #2 is marked present so the Module row can read Connected once it follows the
			// new selection.
			_hg.Sfp2Present = true;

			_lc.SfpModule = SfpModuleOption.Second;

			Assert.Equal(SfpModuleOption.Second, _hg.LinkSfp);
			Assert.Equal(SerdesType.TLK2711, _hg.ClockSetupSerdesType);
			Assert.Equal(Rate.R614_4, rate);
			Assert.Equal(SfpModuleOption.First, selection.PrevSfp());
			Assert.Equal(SfpModuleOption.Second, selection.CurSfp());
			Assert.Equal("Connected", Row("Module"));

			// A TX fault on SFP #2 shows up in the TX Fault row, which shows that the status
			// handling moved to SFP #2 along with the selection.
			_hg.Sfp2TxFault = true;
			_lc.HWStatusUpdate();
			Assert.Equal("Fault", Row("TX Fault"));
		}

		[Fact]
		public void BitRate_OnEitherSerdes_ReachesClockSetupAndRateEvent()
		{
			Rate? rate = null;
			_lc.OnLinkRateChanged += (s, e) => rate = e.GetRate();

			// One PMC rate change reaches four places: LinkRate, SFP #1's timing measurement
			// clock, the ClockSetup rate and the rate event.
			_pmc.BitRate = PmcBitRate.R2457_6;

			Assert.Equal(Rate.R2457_6, _hg.LinkRate);
			Assert.Equal(Rate.R2457_6, _hg.GetTimingMeasurementClock(SfpModuleOption.First));
			Assert.Equal(Rate.R2457_6, _hg.ClockSetupRate);
			Assert.Equal(Rate.R2457_6, rate);

			// Selects SFP #2 before changing the TLK rate, so the TLK change is the one driving
			// the hardware.
			_lc.SfpModule = SfpModuleOption.Second;
			_tlk.BitRate = TlkBitRate.R614_4;

			Assert.Equal(Rate.R614_4, _hg.LinkRate);
			Assert.Equal(Rate.R614_4, _hg.ClockSetupRate);
			Assert.Equal(Rate.R614_4, rate);
		}

		[Fact]
		public void LinkSettings_AreWrittenToTheDownlinkBits()
		{
			_lc.LinkType = LinkType.Passive;
			_lc.RequestREReset = SetClearBit.Set;
			_lc.SdiAlarm = SetClearBit.Set;
			_lc.RaiAlarmDL = SetClearBit.Set;

			// The link type is only checked on the controller; each alarm and reset setting is
			// checked on its downlink bit.
			Assert.Equal(LinkType.Passive, _lc.LinkType);
			Assert.True(_hg.RequestReResetDL);
			Assert.True(_hg.SdiAlarmDL);
			Assert.True(_hg.RaiAlarmDL);

			_lc.RaiAlarmDL = SetClearBit.Clear;
			Assert.False(_hg.RaiAlarmDL);

			// RE mode stays on the hardware when the clock setup runs again.
			_lc.IsRec = false;
			// Changing the SFP reruns the clock setup, and the next check expects IsRec to stay
			// false on the hardware.
			Assert.False(_hg.IsRec);
			_lc.SfpModule = SfpModuleOption.Second;
			Assert.False(_hg.IsRec);
		}

		[Fact]
		public void ReferenceClock_ExternalClockForcesFrequencySourceInternal()
		{
			// The frequency source is made external first, so the clock-source change below has
			// something to force back.
			_lc.ReferenceFrequencySource = InternalExternalType.External;
			Assert.Equal(InternalExternalType.External, _hg.ReferenceFrequencySource);

			_lc.ReferenceClockSource = InternalExternalType.External;

			Assert.Equal(InternalExternalType.External, _hg.ReferenceClockSource);
			Assert.Equal(InternalExternalType.Internal, _lc.ReferenceFrequencySource);
			Assert.Equal(InternalExternalType.Internal, _hg.ReferenceFrequencySource);
			// Going internal first resets the external frequency.
			Assert.Equal(ReferenceFrequencyOption.ExtClock7680M_618M, _hg.ReferenceFrequency);
		}

		[Fact]
		public void SerdesSettings_DriveSerdes1Or2()
		{
			_lc.PostLoad();

			// PostLoad runs first so the board holds the loaded state. The TLK's Enabled=false
			// must then clear only SERDES #2, leaving Serdes1State true.
			_pmc.InternalLoopback = Loopback.On;
			_tlk.InternalLoopback = Loopback.On;
			_tlk.Enabled = false;
			_pmc.PreEmphasisEnabled = true;
			_pmc.AmplitudeControl = 3;
			_pmc.EqualizationEnabled = true;

			Assert.True(_hg.Serdes1Loopback);
			Assert.True(_hg.Serdes2Loopback);
			Assert.False(_hg.Serdes2State);
			Assert.True(_hg.Serdes1State);
			Assert.True(_hg.Serdes1DspPreEmp);
			Assert.Equal(3, _hg.AmplitudeControl);
			Assert.True(_hg.Serdes1DspEqualization);
		}

		[Fact]
		public void SfpSettings_AreWrittenAndSupportIsRead()
		{
			_lc.PostLoad();
			// Bit 32 of SFP #1's ID byte 65 is expected to report rate-select support.
			_hg.Sfp1IdMemory[65] = 32;

			_sfp1.TransmitEnabled = false;
			_sfp2.Rate = RateOption.ReducedBandwidth;

			Assert.False(_hg.Sfp1Enable);
			// Only SFP #2's rate was changed, so its transmit enable stays as PostLoad set it.
			Assert.True(_hg.Sfp2Enable);
			Assert.Equal(RateOption.ReducedBandwidth, _hg.Sfp2Rate);
			Assert.True(_sfp1.SupportRateSelect);
		}

		[Fact]
		public void ExportResetImport_RestoresTheWholeTree()
		{
			// A fresh controller isn't dirty; one change to a setting in the tree marks the whole
			// controller dirty.
			Assert.False(_lc.IsDirty());
			_tlk.InternalLoopback = Loopback.On;
			Assert.True(_lc.IsDirty());
			_tlk.BitRate = TlkBitRate.R614_4;
			_sfp2.TransmitEnabled = false;
			_pmc.BitRate = PmcBitRate.R2457_6;
			_pmc.AmplitudeControl = 5;
			_sfp1.Rate = RateOption.ReducedBandwidth;
			_lc.LinkType = LinkType.Passive;
			_lc.ReferenceFrequencySource = InternalExternalType.External;
			// SFP #2 is present and losing signal, so after Import selects it again the status
			// rows show that.
			_hg.Sfp2Present = true;
			_hg.Sfp2Los = true;
			_lc.SfpModule = SfpModuleOption.Second;

			StringWriter text = new StringWriter();
			using (XmlWriter w = XmlWriter.Create(text))
			{
				w.WriteStartElement("Settings");
				_lc.Export(w);
				w.WriteEndElement();
			}
			Assert.False(_lc.IsDirty());
			// One element per model, in this order: link, then SFP #1 with its PMC, then SFP #2
			// with its TLK.
			Assert.Equal(new[] { "LinkModel", "SfpModel", "PmcSerdesModel", "SfpModel", "TlkSerdesModel" },
				XElement.Parse(text.ToString()).Elements().Select(e => e.Name.LocalName));

			// Reset brings back the defaults, including the SFP #1 selection, and the rows follow
			// the absent SFP #1.
			_lc.Reset();
			Assert.Equal(LinkType.Active, _lc.LinkType);
			Assert.Equal(PmcBitRate.R1228_8, _pmc.BitRate);
			Assert.Equal(Loopback.Off, _tlk.InternalLoopback);
			// Back on SFP #1, which is absent.
			Assert.Equal("Disconnected", Row("Module"));
			Assert.Equal(NA, Row("RX LOS"));

			Rate? rate = null;
			_lc.OnLinkRateChanged += (s, e) => rate = e.GetRate();
			// LinkReset is cleared here so that the true value checked after Import shows Import
			// pushed the settings to the hardware again.
			_hg.LinkReset = false;
			XmlReader r = XmlReader.Create(new StringReader(text.ToString()));
			// Moves the reader inside Settings, so Import starts on the first model element.
			r.ReadStartElement("Settings");
			_lc.Import(r);

			Assert.Equal(LinkType.Passive, _lc.LinkType);
			Assert.Equal(InternalExternalType.External, _lc.ReferenceFrequencySource);
			Assert.Equal(SfpModuleOption.Second, _lc.SfpModule);
			Assert.Equal(RateOption.ReducedBandwidth, _sfp1.Rate);
			Assert.Equal(PmcBitRate.R2457_6, _pmc.BitRate);
			Assert.Equal(5, _pmc.AmplitudeControl);
			Assert.False(_sfp2.TransmitEnabled);
			Assert.Equal(TlkBitRate.R614_4, _tlk.BitRate);
			Assert.Equal(Loopback.On, _tlk.InternalLoopback);
			Assert.False(_lc.IsDirty());
			Assert.True(_hg.LinkReset);
			// The rate event carries the TLK's half rate, because Import restored SFP #2 as the
			// selection.
			Assert.Equal(Rate.R614_4, rate);
			Assert.Equal("Connected", Row("Module"));
			Assert.Equal("RX Signal Lost", Row("RX LOS"));

			// Clearing the LOS and running an update changes the row, which shows the status
			// handling follows the restored SFP.
			_hg.Sfp2Los = false;
			_lc.HWStatusUpdate();
			Assert.Equal("RX Signal Connected", Row("RX LOS"));
		}

		[Fact]
		public void Import_Failure_IsWrapped()
		{
			// An element that matches none of the models.
			XmlReader r = XmlReader.Create(new StringReader("<Other/>"));

			// Assert.Throws needs the exact type, so a subclass of Exception would fail this
			// check.
			Exception e = Assert.Throws<Exception>(() => _lc.Import(r));

			Assert.StartsWith("Controller Failed to import. ", e.Message);
		}

		[Fact]
		public void Alarms_StayLatchedUntilRefreshCurrentStatus()
		{
			// Both alarms are raised for one update and cleared before the next; the rows are
			// expected to keep Set until RefreshCurrentStatus.
			_hg.LofAlarm = true;
			_hg.RequestReResetUL = true;
			_lc.HWStatusUpdate();
			_hg.LofAlarm = false;
			_hg.RequestReResetUL = false;
			_lc.HWStatusUpdate();

			Assert.Equal("Set", Row("LOF Alarm"));
			Assert.Equal("Set", Row("Acknowledge RE Reset, Uplink L1 Bit"));

			_lc.RefreshCurrentStatus();

			Assert.Equal("Clear", Row("LOF Alarm"));
			Assert.Equal("Clear", Row("Acknowledge RE Reset, Uplink L1 Bit"));
			Assert.Equal(SetClearBit.Clear, _lc.LofAlarm);
		}

		[Fact]
		public void SfpRows_NotAvailableWithoutModule_Serdes2RowOnlyForSecondSfp_EventOnlyOnChange()
		{
			int changes = 0;
			_lc.SfpSerdesStatusChanged += (s, e) => changes++;
			_hg.Sfp1Present = true;
			_hg.Sfp2Present = true;
			_lc.HWStatusUpdate();
			// With SFP #1 selected, the SERDES RX LOS row reads Not Available even though SFP #2
			// is present.
			Assert.Equal(NA, Row("SERDES RX LOS"));

			_lc.SfpModule = SfpModuleOption.Second;
			// The counter is reset after the selection so events raised by the switch itself don't
			// count.
			changes = 0;
			_hg.Sfp2Los = true;
			_lc.HWStatusUpdate();
			// The second update reads the same LOS as the first, so it raises no further event.
			_lc.HWStatusUpdate();
			Assert.Equal("RX Signal Lost", Row("SERDES RX LOS"));
			Assert.Equal(1, changes);

			// Removing the module is a change, which gives the second event and turns every SFP
			// row to Not Available.
			_hg.Sfp2Present = false;
			_lc.HWStatusUpdate();

			Assert.Equal(2, changes);
			Assert.Equal("Disconnected", Row("Module"));
			Assert.Equal(NA, Row("RX LOS"));
			Assert.Equal(NA, Row("TX Fault"));
			Assert.Equal(NA, Row("SERDES RX LOS"));
		}

		[Fact]
		public void BfnWatchdog_DisconnectsOnTheThirdRepeatedCount()
		{
			// The count is 1 at connect time and 2 afterwards. Four updates then read the same 2;
			// the link is expected to survive three of them and drop on the fourth.
			_hg.LinkTxBfn = 1;
			Connect();
			_hg.LinkTxBfn = 2;
			_lc.HWStatusUpdate();
			_lc.HWStatusUpdate();
			_lc.HWStatusUpdate();
			Assert.True(_lc.IsLinkConnected());

			_lc.HWStatusUpdate();

			Assert.False(_lc.IsLinkConnected());
			Assert.Equal(LinkSetupState.Unused, _lc.CurrentState);
		}

		[Fact]
		public void SimulatedSystem_OnlyPostsMessages()
		{
			// HgSimulated is also an HgController, so it goes through the same SetHardwareSystem
			// call.
			HgSimulated sim = new HgSimulated();
			sim.LinkState = LinkSetupState.ActiveMode;
			_lc.SetHardwareSystem(sim);

			_lc.ConnectLink();
			Assert.True(_lc.IsLinkConnected());
			Assert.Equal("Simulated system: connect link", LastMessage());
			// The simulated connect reports a connection and posts a message, but leaves the
			// current state at Unused.
			Assert.Equal(LinkSetupState.Unused, _lc.CurrentState);

			_lc.DisconnectLink();
			Assert.False(_lc.IsLinkConnected());
			Assert.Equal("Simulated system: disconnect link", LastMessage());
			// The simulated disconnect posts a message and doesn't set LinkReset.
			Assert.False(sim.LinkReset);
		}

		[Fact]
		public void SettingsThatNeedADisconnectedLink_AreRefusedWhileConnected()
		{
			Connect();

			// Each of these settings must throw while connected; the two checks at the end show
			// the refused values didn't take effect.
			Assert.Throws<ApplicationException>(() => _lc.LinkType = LinkType.Passive);
			Assert.Throws<ApplicationException>(() => _lc.SfpModule = SfpModuleOption.Second);
			Assert.Throws<ApplicationException>(() => _pmc.BitRate = PmcBitRate.R2457_6);
			Assert.Throws<ApplicationException>(() => _tlk.BitRate = TlkBitRate.R614_4);
			Assert.Throws<ApplicationException>(() => _lc.ReferenceClockSource = InternalExternalType.External);
			Assert.Throws<ApplicationException>(() => _lc.ReferenceFrequencySource = InternalExternalType.External);
			Assert.Throws<ApplicationException>(() => _lc.ExternalReferenceFrequency = ReferenceFrequencyOption.ExtClock7680M_618M);
			Assert.Equal(LinkType.Active, _lc.LinkType);
			Assert.Equal(PmcBitRate.R1228_8, _pmc.BitRate);
		}

		[Fact]
		public void SerdesAndSfpSettings_AreRefusedDuringReceiveOrCapture()
		{
			_lc.PostLoad();
			// Marks the C&M receive as active, which is expected to make every SERDES and SFP
			// setting below throw.
			_lc.OnCAndMReceiveActiveChanged(this, new CAndMReceiveActiveChangedEventArgs(true));

			Assert.Throws<ApplicationException>(() => _pmc.InternalLoopback = Loopback.On);
			Assert.Throws<ApplicationException>(() => _tlk.Enabled = false);
			Assert.Throws<ApplicationException>(() => _pmc.PreEmphasisEnabled = true);
			Assert.Throws<ApplicationException>(() => _pmc.AmplitudeControl = 1);
			Assert.Throws<ApplicationException>(() => _pmc.EqualizationEnabled = true);
			Assert.Throws<ApplicationException>(() => _sfp1.TransmitEnabled = false);
			Assert.Throws<ApplicationException>(() => _sfp2.Rate = RateOption.ReducedBandwidth);
			Assert.Equal(Loopback.Off, _pmc.InternalLoopback);
			Assert.False(_hg.Serdes1Loopback);
			// Fault flags are status and are never refused.
			_pmc.RXFault = true;

			_lc.OnCAndMReceiveActiveChanged(this, new CAndMReceiveActiveChangedEventArgs(false));
			_lc.Start();
			_pmc.InternalLoopback = Loopback.On;
			// With the uplink running after Start, the next change is refused. After Stop it is
			// accepted, even though OperatingState is still true.
			_uc.OperatingState = true;
			Assert.Throws<ApplicationException>(() => _pmc.InternalLoopback = Loopback.Off);
			_lc.Stop();
			_pmc.InternalLoopback = Loopback.Off;
			Assert.False(_hg.Serdes1Loopback);
		}

		[Fact]
		public void ReferenceFrequency_ExternalSourceForcesClockInternal_InternalSourceWarns()
		{
			// With the frequency source internal, choosing the external frequency posts a warning
			// and keeps _16384.
			_lc.ExternalReferenceFrequency = ReferenceFrequencyOption.ExtClock7680M_618M;

			Assert.Equal(MessageType.Warning, _lc.MessageMonitorModel.Messages.Last().Type);
			Assert.Equal(ReferenceFrequencyOption._16384, _lc.ExternalReferenceFrequency);

			_lc.ReferenceClockSource = InternalExternalType.External;
			_lc.ReferenceFrequencySource = InternalExternalType.External;
			// PostLoad is expected to force the clock source back to internal, because the
			// frequency source is external, and to pass that source and _16384 to ClockSetup.
			_lc.PostLoad();

			Assert.Equal(InternalExternalType.Internal, _lc.ReferenceClockSource);
			Assert.Equal(InternalExternalType.Internal, _hg.ReferenceClockSource);
			Assert.Equal(InternalExternalType.External, _hg.ClockSetupFrequencySource);
			Assert.Equal(ReferenceFrequencyOption._16384, _hg.ClockSetupReferenceFrequency);

			// Now that the source is external, the same value is accepted and written.
			_lc.ExternalReferenceFrequency = ReferenceFrequencyOption.ExtClock7680M_618M;
			Assert.Equal(ReferenceFrequencyOption.ExtClock7680M_618M, _hg.ReferenceFrequency);
		}

		[Fact]
		public void GetLineBitRate_MapsTheSelectedSerdesRate()
		{
			// Each SERDES gets a different rate, so the result shows which SFP is selected.
			_pmc.BitRate = PmcBitRate.R2457_6;
			_tlk.BitRate = TlkBitRate.R614_4;
			Assert.Equal(Rate.R2457_6, _lc.GetLineBitRate());

			_lc.SfpModule = SfpModuleOption.Second;
			Assert.Equal(Rate.R614_4, _lc.GetLineBitRate());

			// The result follows a later rate change on the selected SERDES, with no reselection.
			_tlk.BitRate = TlkBitRate.R1228_8;
			Assert.Equal(Rate.R1228_8, _lc.GetLineBitRate());
		}

		[Fact]
		public void SfpSelection_WithTheSameLineRate_RaisesNoRateChange()
		{
			bool raised = false;
			_lc.OnLinkRateChanged += (s, e) => raised = true;

			// Both SERDES are still at their defaults, so switching to SFP #2 leaves the line rate
			// unchanged.
			_lc.SfpModule = SfpModuleOption.Second;

			Assert.False(raised);
		}

		[Fact]
		public void SupportBits_ComeFromRegister65OfEachSfp()
		{
			// Going by the assertions, bit 32 of byte 65 means rate select, 16 transmit disable, 8
			// TX fault and 2 RX LOS. Each SFP reads its own byte.
			_hg.Sfp1IdMemory[65] = 32 | 2;
			_hg.Sfp2IdMemory[65] = 16 | 8;

			Assert.True(_sfp1.SupportRateSelect);
			Assert.False(_sfp1.SupportTransmitDisabled);
			Assert.False(_sfp1.SupportTXFault);
			Assert.True(_sfp1.SupportRXLos);
			Assert.False(_sfp2.SupportRateSelect);
			Assert.True(_sfp2.SupportTransmitDisabled);
			Assert.True(_sfp2.SupportTXFault);
			Assert.False(_sfp2.SupportRXLos);
		}
	}
}
