using System;
using Agilent.BasebandStudio.N5103.Hardware;
using Agilent.BasebandStudio.N5103.CommonUtilities;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Event args class contain information about link state changes.
	/// </summary>
	public class LinkStateEventArgs : EventArgs
	{
		/// <summary>
		/// XmlEnum (defined in Agilent.BasebandStudio.N5103.Hardware) witch indicate the 
		/// previous link state. Passed to constructor.
		/// </summary>
		private LinkSetupState _prev;

		/// <summary>
		/// XmlEnum (defined in Agilent.BasebandStudio.N5103.Hardware) witch indicate the 
		/// current link state. Passed to constructor.
		/// </summary>
		private LinkSetupState _cur;

		/// <summary>
		/// Standard costructor.
		/// </summary>
		/// <param name="prevState">The link state before the change.</param>
		/// <param name="curState">The current link state after the change.</param>
		public LinkStateEventArgs(LinkSetupState prevState, LinkSetupState curState)
		{
			// The args only carry the two states; which pairs are valid transitions is decided by
			// whoever raises the event.
			_prev = prevState;
			_cur = curState;
		}

		/// <summary>
		/// Getter function for the object's previous link state.
		/// </summary>
		/// <returns>A LinkSetupState enumerated type indicating the previous state of the 
		/// link.</returns>
		public LinkSetupState GetPrevState()
		{
			// Returns the state passed as prevState, unchanged since construction.
			return _prev;
		}

		/// <summary>
		/// Getter function for the object's current link state.
		/// </summary>
		/// <returns>A LinkSetupState enumerated type indicating the current state of the 
		/// link.</returns>
		public LinkSetupState GetCurState()
		{
			// Returns the state passed as curState; compare with GetPrevState to see what changed.
			return _cur;
		}
	}
}
