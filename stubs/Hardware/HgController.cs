// Stand-in for the board's hardware access layer: this machine has no board.

namespace Agilent.BasebandStudio.N5103.Hardware
{
	/// <summary>
	/// The board's registers: what the link code writes is kept, and what it reads as status is
	/// set by the caller, playing the board.
	/// </summary>
	public class HgController
	{
		private LinkSetupState _linkState = LinkSetupState.Unused;
		private byte[] _sfp1IdMemory = new byte[256];
		private byte[] _sfp2IdMemory = new byte[256];
		private Rate[] _timingMeasurementClock = new Rate[2];

		// Written by the link code.
		public bool Serdes1Loopback { get; set; }
		public bool Serdes2Loopback { get; set; }
		public bool Serdes1State { get; set; }
		public bool Serdes2State { get; set; }
		public Rate LinkRate { get; set; }
		public bool Serdes1DspPreEmp { get; set; }
		public bool Serdes1DspEqualization { get; set; }
		public int AmplitudeControl { get; set; }
		public uint Sfp1Address { get; set; }
		public uint Sfp2Address { get; set; }
		public bool Sfp1Enable { get; set; }
		public bool Sfp2Enable { get; set; }
		public RateOption Sfp1Rate { get; set; }
		public RateOption Sfp2Rate { get; set; }
		public bool IsRec { get; set; }
		public bool LinkReset { get; set; }
		public SfpModuleOption LinkSfp { get; set; }
		public bool RequestReResetDL { get; set; }
		public bool SdiAlarmDL { get; set; }
		public bool RaiAlarmDL { get; set; }
		public InternalExternalType ReferenceClockSource { get; set; }
		public InternalExternalType ReferenceFrequencySource { get; set; }
		public ReferenceFrequencyOption ReferenceFrequency { get; set; }

		// Status read by the link code.
		public bool Sfp1Present { get; set; }
		public bool Sfp2Present { get; set; }
		public bool Sfp1Los { get; set; }
		public bool Sfp2Los { get; set; }
		public bool Sfp1TxFault { get; set; }
		public bool Sfp2TxFault { get; set; }
		public bool RequestReResetUL { get; set; }
		public bool SdiAlarmUL { get; set; }
		public bool LosAlarm { get; set; }
		public bool LofAlarm { get; set; }
		public bool RaiAlarm { get; set; }
		public uint LinkTxBfn { get; set; }
		public bool IsReferenceClockLocked { get; set; }

		/// <summary>
		/// The reset state while LinkReset is set, otherwise the state the caller set.
		/// </summary>
		public LinkSetupState LinkState
		{
			get { return LinkReset ? LinkSetupState.Unused : _linkState; }
			set { _linkState = value; }
		}

		/// <summary>
		/// The SFP's ID memory, filled by the caller.
		/// </summary>
		public byte[] Sfp1IdMemory
		{
			get { return _sfp1IdMemory; }
		}

		public byte[] Sfp2IdMemory
		{
			get { return _sfp2IdMemory; }
		}

		/// <summary>
		/// The byte at the SFP's current address.
		/// </summary>
		public uint Sfp1Data
		{
			get { return _sfp1IdMemory[Sfp1Address]; }
		}

		public uint Sfp2Data
		{
			get { return _sfp2IdMemory[Sfp2Address]; }
		}

		public void SetTimingMeasurementClock(SfpModuleOption sfp, Rate rate)
		{
			_timingMeasurementClock[(int)sfp] = rate;
		}

		public Rate GetTimingMeasurementClock(SfpModuleOption sfp)
		{
			return _timingMeasurementClock[(int)sfp];
		}

		// The last arguments of ClockSetup.
		public Rate ClockSetupRate { get; private set; }
		public SerdesType ClockSetupSerdesType { get; private set; }
		public ReferenceFrequencyOption ClockSetupReferenceFrequency { get; private set; }
		public InternalExternalType ClockSetupFrequencySource { get; private set; }
		public InternalExternalType ClockSetupClockSource { get; private set; }

		public void ClockSetup(Rate rate, SerdesType serdesType, ReferenceFrequencyOption referenceFrequency,
			InternalExternalType frequencySource, InternalExternalType clockSource)
		{
			ClockSetupRate = rate;
			ClockSetupSerdesType = serdesType;
			ClockSetupReferenceFrequency = referenceFrequency;
			ClockSetupFrequencySource = frequencySource;
			ClockSetupClockSource = clockSource;
		}

		/// <summary>
		/// Asks the board for fresh status; the stand-in's status is always as the caller set it.
		/// </summary>
		public void LinkStatus()
		{
		}
	}
}
