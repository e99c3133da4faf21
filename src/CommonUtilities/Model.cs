using System;
using System.Xml.Serialization;

namespace Agilent.BasebandStudio.N5103.CommonUtilities
{
	/// <summary>
	/// Base of every settings model: a dirty flag and a change event.
	/// </summary>
	public abstract class Model
	{
		public event ModelChangedHandler OnModelChanged;

		private bool _isDirty = false;

		/// <summary>
		/// Set by the persisted setters, cleared when the model is saved, loaded or reset.
		/// </summary>
		[XmlIgnore]
		public bool IsDirty
		{
			get { return _isDirty; }
			set { _isDirty = value; }
		}

		/// <summary>
		/// Raises OnModelChanged; nothing happens when nobody listens.
		/// </summary>
		protected void ModelHasChanged(object sender, EventArgs e)
		{
			if (OnModelChanged != null)
				OnModelChanged(sender, e);
		}

		/// <summary>
		/// Copies the persisted settings of m, a model of the same type, into this one.
		/// </summary>
		public abstract void Copy(Model m);
	}
}
