/*
 * Code-behind for the server URL screen, working over the shared Locator.SetURL model.
 * Construction loads the model and marks it unchanged. OK and Back both go through
 * SaveURLAndClose, which validates a blank URL, asks before saving changed data, or simply closes
 * the screen.
 */
using SymeMex.Models;
using System;
using System.Windows.Controls;

using System.Windows;

namespace SymeMex.UI {
	/// <summary>
	/// Interaction logic for SetURLControl.xaml
	/// </summary>
	public partial class SetURLUI : Base {
		public SetURLUI(MainWindow mainwindow):base(mainwindow) {
			InitializeComponent();
			// Subscribed before Load, which can raise LockUseOwnServerUI, and removed when the
			// screen leaves, since the model outlives it.
			Locator.SetURL.SwitchUserServerUI += SetPageHeight;
			Locator.SetURL.LockUseOwnServerUI += SetAndLockUseOwnServer;
			Unloaded += (s, e) => {
				Locator.SetURL.SwitchUserServerUI -= SetPageHeight;
				Locator.SetURL.LockUseOwnServerUI -= SetAndLockUseOwnServer;
			};
			Locator.SetURL.Load();
			// Reset after Load, so only edits made afterwards trigger the "Save changes?" prompt.
			Locator.SetURL.IsDirty = false;
		}

		public override void InitialiseControl() {
			base.InitialiseControl();
			ShowKeyboard();
		}
		public override void PoppedScreen(bool bClosing) {
			base.PoppedScreen(bClosing);
			ShowKeyboard();
		}
		void OK_Click(object sender, EventArgs e) {
			SaveURLAndClose();
		}

		/// <summary>
		/// SaveURLAndClose pops the screen itself when appropriate, and false is returned in every
		/// case.
		/// </summary>
		public override bool Back_Click() {
			SaveURLAndClose();
			return false;
		}

		/// <summary>
		/// Raised by the model. It forces the own-server switch on, disables it so it cannot be
		/// turned off, and explains why.
		/// </summary>
		private void SetAndLockUseOwnServer(object sender, EventArgs e) {
			swUseOwnServer.Selected = true;
			swUseOwnServer.Enabled = false;
			MessageBox.ShowErrorMessage("Could not download server list. Check your connection settings and restart app, or enter your own server URL.");
		}
		private void ServerList_ItemSelected(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
			// A cleared selection is ignored, and the model keeps its previous entry.
			if (ServerList.SelectedItem != null) {
				Locator.SetURL.SetSelectedItem((ServerEntry)ServerList.SelectedItem);
			}
		}
		protected void SetPageHeight(object sender, object args) {
		}
		/// <summary>
		/// A blank URL only runs Validate, and the screen stays open. If there are changes, Yes
		/// closes the screen only when ValidateAndSave returns true, while No closes it without
		/// saving. With no changes, the screen closes directly.
		/// </summary>
		protected void SaveURLAndClose() {
			if (string.IsNullOrWhiteSpace(SolvaTix.Utils.Locator.SetURL.URL)) {
				SolvaTix.Utils.Locator.SetURL.Validate();
			}
			else {
				if (SolvaTix.Utils.Locator.SetURL.IsDirty) {
					MessageBox.ShowMessageWithYesNo("Save changes?", 
						() => { if (SolvaTix.Utils.Locator.SetURL.ValidateAndSave()) PopScreen(); },
						() => PopScreen());
				}
				else {
					PopScreen();
				}
			}
		}
	}
}
