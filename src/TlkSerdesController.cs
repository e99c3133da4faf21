/*
 * Holds TLK serializer settings in a model and mirrors them to hardware. The controller shares one
 * TlkSerdesModel with its base class. A BitRate change is refused while the link is connected;
 * otherwise it is programmed to hardware and then stored, which raises a model change. PostLoad
 * reapplies the stored rate, and HWStatusUpdate copies the SFP2 loss flag into the model.
 */
using System;
using Agilent.BasebandStudio.N5103.Link;
using Agilent.BasebandStudio.N5103;
using Agilent.BasebandStudio.N5103.Hardware;
using Agilent.BasebandStudio.N5103.CommonUtilities;
using Agilent.BasebandStudio.N5103.Uplink;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// TLK SerDesController
	/// </summary>
	public class TlkSerdesController: SerdesController
	{
		/// <summary>
		/// Typed reference to the same object assigned to _m and ControllerModel, so the TLK
		/// properties need no cast.
		/// </summary>
		private TlkSerdesModel _tm = null;

		public TlkSerdesController(LinkController lc): base(lc)
		{
			_tm = new TlkSerdesModel();
			_m = _tm;
			base.ControllerModel = _m;
		}

        public override void PostLoad()
        {
            base.PostLoad();
            // Programs the hardware with the model's bit rate once base loading has run.
            HWBitRate(_tm.BitRate);
        }

        internal override void HWStatusUpdate()
        {
            // Polled status: the RXLos setter writes the model only on a real change, so repeated
            // identical polls raise no model event.
            RXLos = _hgController.Sfp2Los;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the BitRate
        /// </summary>
        public TlkBitRate BitRate
        {
            get { return _tm.BitRate; }
            set 
            {
                // An equal value returns early, so setting the current rate skips the link check
                // and reprogramming.
                if (_tm.BitRate != value)
                {
                    if (_linkController.IsLinkConnected())
                        throw new ApplicationException("Cannot change the bit rate while the link is connected.");

                    // Hardware is programmed before the model is updated, so if programming
                    // throws, the stored rate keeps its old value.
                    HWBitRate(value);
                    _tm.BitRate = value;
                }
            }
        }

        /// <summary>
        /// Programs the BitRate to the HW
        /// </summary>
        /// <param name="val">The bit rate</param>
        internal void HWBitRate(TlkBitRate val)
        {
            // R614_4 selects half rate and any other value selects full rate; for example, R1228_8
            // sets LinkRate and the SFP1 timing clock to Rate.Full.
            if (val == TlkBitRate.R614_4)
            {
                _hgController.LinkRate = Rate.Half;
                _hgController.SetTimingMeasurementClock(SfpModuleOption.Sfp1, Rate.Half);
            }
            else
            {
                _hgController.LinkRate = Rate.Full;
                _hgController.SetTimingMeasurementClock(SfpModuleOption.Sfp1, Rate.Full);
            }
        }

        /// <summary>
        /// Gets or sets the RXLos
        /// </summary>        
        public bool RXLos
        {
            get { return _tm.RXLos; }
            set
            {
                if (_tm.RXLos != value)
                {
                    _tm.RXLos = value;
                }
            }
        }
        #endregion

	}

	/// <summary>
	/// TLK SerDesController model
	/// </summary>
	public class TlkSerdesModel : SerdesModel 
	{
        private TlkBitRate _bitRate = TlkBitRate.R1228_8;
        private bool _rxLos = false;

		public TlkSerdesModel()
		{
		}

		#region Methods

		/// <summary>
		/// Copy the dynamic properties of m into this instance
		/// </summary>
		public override void Copy(Model m)
		{
			base.Copy(m);

			// m is expected to be a TlkSerdesModel; only its bit rate is taken, and RXLos keeps
			// this instance's value.
			TlkSerdesModel c = m as TlkSerdesModel;
            _bitRate = c._bitRate;
		}
		#endregion

		#region Properties


        /// <summary>
        /// Gets or sets BitRate
        /// </summary>
		[System.Xml.Serialization.XmlElement(ElementName="BitRate")]
		public TlkBitRate BitRate
		{
            get { return _bitRate; }
            set
            {
                _bitRate = value;
                // Every assignment marks the model dirty and raises a change, even for an
                // unchanged value; the controller setter filters out duplicates.
                IsDirty = true;
                ModelHasChanged(this, new TlkSerdesEventArgs(TlkSerdesParam.BitRate));
            }
		}

        /// <summary>
        /// Gets or sets the state of _rxLOS
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]        
        public bool RXLos
        {
            get { return _rxLos; }
            set
            {
                // Unlike BitRate, this leaves IsDirty alone, and the property is excluded from XML
                // serialization.
                _rxLos = value;
                ModelHasChanged(this, new TlkSerdesEventArgs(TlkSerdesParam.RXLos));
            }
        }

    #endregion
	}
}
