/*
 * Delegate signatures and event-argument classes for survey screen events. Each argument class has
 * an internal constructor and private setters, so only this assembly creates instances, and the
 * values stay fixed after construction.
 */
using System;

namespace SymeMex.UI {
	public delegate void HandleClickHandler(object sender, HandleClickEventArgs e);
	public delegate void RunJavascriptHandler(object sender, RunJavascriptEventArgs e);
	public delegate void SetupRecorderHandler(object sender, SetupRecorderEventArgs e);
	/// <summary>
	/// Unlike the other delegates, this one takes a Type and returns the matching object instead of
	/// raising an event.
	/// </summary>
	public delegate object ProvideServiceHandler(Type type);

	public class HandleClickEventArgs : EventArgs {
		internal HandleClickEventArgs(string selectionId) {
			SelectionId = selectionId;
		}
		public string SelectionId { get; private set; }
	}

	public class RunJavascriptEventArgs : EventArgs {
		internal RunJavascriptEventArgs(string script, bool touched) {
			Script = script;
			Touched = touched;
		}
		public string Script { get; private set; }
		public bool Touched { get; private set; }
	}

	public class SetupRecorderEventArgs : EventArgs {
		internal SetupRecorderEventArgs(bool autorecord) {
			AutoRecord = autorecord;
		}
		public bool AutoRecord { get; private set; }
	}
}
