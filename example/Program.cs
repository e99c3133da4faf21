using System;
using System.Xml;
using Agilent.BasebandStudio.N5103.CommonUtilities;
using Agilent.BasebandStudio.N5103.Hardware;
using Agilent.BasebandStudio.N5103.Link;
using Agilent.BasebandStudio.N5103.Uplink;

namespace Example
{
	/// <summary>
	/// Sets up the link on the hardware stand-in, connects it, and prints the status rows, the
	/// messages and the settings.
	/// </summary>
	public class Program
	{
		public static void Main()
		{
			// The stand-in plays a board with SFP #1 present that reaches Active Mode out of reset.
			HgController hg = new HgController();
			hg.Sfp1Present = true;
			hg.IsReferenceClockLocked = true;
			hg.LinkState = LinkSetupState.ActiveMode;
			hg.LinkTxBfn = 1;

			LinkController lc = new LinkController(new UplinkController());
			lc.SetHardwareSystem(hg);
			lc.MessageMonitorModel = new MessageMonitorModel();
			lc.StatusMonitorModel = new StatusMonitorModel();

			lc.PostLoad();
			lc.ConnectLink();
			// The running link counts on.
			hg.LinkTxBfn = 2;
			lc.HWStatusUpdate();

			foreach (Status s in lc.StatusMonitorModel.Statuses)
			{
				Console.WriteLine(s.Group + " / " + s.Name + ": " + s.Value);
			}
			foreach (Message m in lc.MessageMonitorModel.Messages)
			{
				Console.WriteLine(m.Type + ": " + m.Text);
			}

			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using (XmlWriter w = XmlWriter.Create(Console.Out, settings))
			{
				w.WriteStartElement("LinkSettings");
				lc.Export(w);
				w.WriteEndElement();
			}
			Console.WriteLine();
		}
	}
}
