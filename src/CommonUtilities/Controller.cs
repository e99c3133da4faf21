using System;
using System.Xml;
using System.Xml.Serialization;

namespace Agilent.BasebandStudio.N5103.CommonUtilities
{
	/// <summary>
	/// Base of every controller: owns a model, saves and loads it as XML and pushes it to hardware.
	/// </summary>
	public abstract class Controller
	{
		private Model _controllerModel = null;
		private MessageMonitorModel _messageMonitorModel = null;
		private StatusMonitorModel _statusMonitorModel = null;

		public Model ControllerModel
		{
			get { return _controllerModel; }
			set { _controllerModel = value; }
		}

		public virtual MessageMonitorModel MessageMonitorModel
		{
			get { return _messageMonitorModel; }
			set { _messageMonitorModel = value; }
		}

		public virtual StatusMonitorModel StatusMonitorModel
		{
			get { return _statusMonitorModel; }
			set { _statusMonitorModel = value; }
		}

		public virtual bool IsDirty()
		{
			return _controllerModel.IsDirty;
		}

		/// <summary>
		/// Copies the defaults of a new model of the same type into the model.
		/// </summary>
		public virtual void Reset()
		{
			_controllerModel.Copy((Model)Activator.CreateInstance(_controllerModel.GetType()));
			_controllerModel.IsDirty = false;
		}

		/// <summary>
		/// Writes the model as one XML element.
		/// </summary>
		public virtual void Export(XmlWriter w)
		{
			new XmlSerializer(_controllerModel.GetType()).Serialize(w, _controllerModel);
			_controllerModel.IsDirty = false;
		}

		/// <summary>
		/// Reads the next element written by Export from r, leaving r after it, and copies it into
		/// the model.
		/// </summary>
		public virtual void Import(XmlReader r)
		{
			_controllerModel.Copy((Model)new XmlSerializer(_controllerModel.GetType()).Deserialize(r));
			_controllerModel.IsDirty = false;
		}

		/// <summary>
		/// Pushes the model's settings to the hardware.
		/// </summary>
		public abstract void PostLoad();
	}
}
