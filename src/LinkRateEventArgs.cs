using System;
using Agilent.BasebandStudio.N5103.Hardware;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Event args class contain information about link bit rate changes.
	/// </summary>
	public class LinkRateEventArgs : EventArgs 
	{
		/// <summary>
		/// The link bit rate. Passed to constructor.
		/// </summary>
		private Rate _rate = Rate.G1228_8;

		/// <summary>
		/// Standard costructor.
		/// </summary>
		/// <param name="rate">The link bit rate.</param>
		public LinkRateEventArgs( Rate rate ) 
		{
			// The field initializer is always overwritten here, so the G1228_8 default is never
			// observed.
			_rate = rate;
		}

		/// <summary>
		/// Getter function for the object's link bit rate.
		/// </summary>
		/// <returns>A Rate type indicate the link bit rate.</returns>
		public Rate GetRate()
		{
			// Returns the rate given to the constructor.
			return _rate;
		}
	}
}
