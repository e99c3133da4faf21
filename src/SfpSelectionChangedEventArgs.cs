using System;
using Agilent.BasebandStudio.N5103.Hardware;

namespace Agilent.BasebandStudio.N5103.Link
{
	/// <summary>
	/// Event args class contain information about rf front-end changes.
	/// </summary>
	public class SfpSelectionChangedEventArgs : EventArgs 
	{

		/// <summary>
		/// The previous sfp module. Passed to constructor.
		/// </summary>
		private SfpModuleOption _prev;

		/// <summary>
		/// The current sfp module. Passed to constructor.
		/// </summary>
		private SfpModuleOption _cur;

		/// <summary>
		/// Standard costructor.
		/// </summary>
		/// <param name="prev">The previous sfp module.</param>
		/// <param name="cur">The current sfp module.</param>
		public SfpSelectionChangedEventArgs( SfpModuleOption prev, SfpModuleOption cur ) 
		{
			// Both values are stored as given; nothing checks that prev and cur differ.
			_prev = prev;
			_cur = cur;
		}

		/// <summary>
		/// Getter function for the object's previous sfp module.
		/// </summary>
		/// <returns>A SfpModuleOption type indicate the previous sfp module.</returns>
		public SfpModuleOption PrevSfp()
		{
			// The module that was selected before the change.
			return _prev;
		}

		/// <summary>
		/// Getter function for the object's current sfp module.
		/// </summary>
		/// <returns>A SfpModuleOption type indicate the current sfp module.</returns>
		public SfpModuleOption CurSfp()
		{
			// The module selected after the change; listeners reconfigure the front end from this
			// one.
			return _cur;
		}

	}

}
