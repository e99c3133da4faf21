namespace Agilent.BasebandStudio.N5103.Uplink
{
	/// <summary>
	/// The uplink side, as the link controller sees it: whether an uplink capture runs.
	/// </summary>
	public class UplinkController
	{
		private bool _operatingState = false;

		/// <summary>
		/// True while the uplink capture runs.
		/// </summary>
		public bool OperatingState
		{
			get { return _operatingState; }
			set { _operatingState = value; }
		}
	}
}
