namespace Agilent.BasebandStudio.N5103.CommonUtilities
{
	/// <summary>
	/// Kinds of change that concern a whole model.
	/// </summary>
	public enum EventType
	{
		/// <summary>
		/// The model's settings were copied from another model.
		/// </summary>
		ModelCopy
	}
}
