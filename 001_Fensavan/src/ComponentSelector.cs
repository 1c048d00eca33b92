/*
 * Shows a dialog with two sorted lists for choosing which named controls under the selector's
 * parent become targets. The constructor walks the parent's control tree into ctrlLst, fills the
 * left list with the found names, then moves names from targetList that match a found control into
 * the right list. The arrow buttons move the selected name between the lists. OK joins the right
 * list into a semicolon-terminated string, hands it to selector.setTargetList and marks the
 * editor's values stale; Cancel marks them not stale. Both buttons dispose the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Text;

namespace Fensavan {
	public class ComponentSelector : Form {
		/// <summary>
		/// Maps each found name to its control; getSettableControls reads it later, so its contents
		/// are those of the last tree walk.
		/// </summary>
		private System.Collections.Generic.Dictionary<String, Control> ctrlLst = 
			new System.Collections.Generic.Dictionary<String, Control>();

		ApplierControl selector;
		SelectorEditor editor;
		String[] labelTexts;

		public ComponentSelector(ApplierControl selector, SelectorEditor editor, String targetList) {
			this.selector = selector;
			this.editor = editor;
			// Must run before InitializeComponent, which reads labelTexts[0] and labelTexts[1], so
			// getListLabels must return at least two entries.
			labelTexts = selector.getListLabels();
			InitializeComponent();

			Control parent = selector.getParent();

			foreach ( String s in getControlsByName(parent, selector.getListFilter()) ) {
				componentsList.Items.Add(s);
			}

			if (targetList != null && targetList.Length > 0) {
				// For example "a;b\r\nc" yields a, b and c; a name with no matching control is
				// left out of both lists.
				string[] temp = targetList.Split(new char[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				foreach ( String s in temp ) {
					if ( ctrlLst.ContainsKey(s) ) {
						settableList.Items.Add(s);
						componentsList.Items.Remove(s);
					}
				}
			}
		}

		public void SetEditor(SelectorEditor editor) {
			this.editor = editor;
		}

		public void SetSelector(ApplierControl selector) {
			this.selector = selector;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.componentsList = new System.Windows.Forms.ListBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.addButton = new System.Windows.Forms.Button();
			this.rmvButton = new System.Windows.Forms.Button();
			this.settableList = new System.Windows.Forms.ListBox();
			this.componentsLabel = new System.Windows.Forms.Label();
			this.settableLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// componentsList
			// 
			this.componentsList.FormattingEnabled = true;
			this.componentsList.Location = new System.Drawing.Point(10, 28);
			this.componentsList.Name = "componentsList";
			this.componentsList.Size = new System.Drawing.Size(134, 147);
			this.componentsList.Sorted = true;
			this.componentsList.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(360, 8);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(63, 30);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.OKClicked);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(360, 43);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(63, 31);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.CancelClicked);
			// 
			// addButton
			// 
			this.addButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.addButton.Location = new System.Drawing.Point(150, 29);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(64, 30);
			this.addButton.TabIndex = 4;
			this.addButton.Text = "->";
			this.addButton.UseVisualStyleBackColor = true;
			this.addButton.Click += new System.EventHandler(addClicked);
			// 
			// rmvButton
			// 
			this.rmvButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.rmvButton.Location = new System.Drawing.Point(150, 65);
			this.rmvButton.Name = "rmvButton";
			this.rmvButton.Size = new System.Drawing.Size(64, 30);
			this.rmvButton.TabIndex = 5;
			this.rmvButton.Text = "<-";
			this.rmvButton.UseVisualStyleBackColor = true;
			this.rmvButton.Click += new System.EventHandler(this.rmvClicked);
			// 
			// settableList
			// 
			this.settableList.FormattingEnabled = true;
			this.settableList.Location = new System.Drawing.Point(220, 28);
			this.settableList.Name = "settableList";
			this.settableList.Size = new System.Drawing.Size(134, 147);
			this.settableList.Sorted = true;
			this.settableList.TabIndex = 6;
			// 
			// componentsLabel
			// 
			this.componentsLabel.AutoSize = true;
			this.componentsLabel.Location = new System.Drawing.Point(12, 9);
			this.componentsLabel.Name = "componentsLabel";
			this.componentsLabel.Size = new System.Drawing.Size(116, 13);
			this.componentsLabel.TabIndex = 7;
			this.componentsLabel.Text = labelTexts[0];
			// 
			// settableLabel
			// 
			this.settableLabel.AutoSize = true;
			this.settableLabel.Location = new System.Drawing.Point(223, 9);
			this.settableLabel.Name = "settableLabel";
			this.settableLabel.Size = new System.Drawing.Size(103, 13);
			this.settableLabel.TabIndex = 8;
			this.settableLabel.Text = labelTexts[1];
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(429, 179);
			this.ControlBox = false;
			this.Controls.Add(this.settableLabel);
			this.Controls.Add(this.componentsLabel);
			this.Controls.Add(this.settableList);
			this.Controls.Add(this.rmvButton);
			this.Controls.Add(this.addButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.componentsList);
			this.Name = "Form1";
			this.Text = "Settable Components Chooser";
			this.ResumeLayout(false);

		}
		#endregion

		////containers

		private System.ComponentModel.IContainer components;


		//// controls
		private System.Windows.Forms.ListBox componentsList;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.Button rmvButton;
		private System.Windows.Forms.ListBox settableList;
		private System.Windows.Forms.Label componentsLabel;
		private System.Windows.Forms.Label settableLabel;

		private void CancelClicked(object sender, EventArgs e) {
			editor.SetValuesStale(false);
			Dispose();
		}

		private void OKClicked(object sender, EventArgs e) {
			String tempString = "";
			if ( settableList.Items.Count > 0 ) {
				StringBuilder sb = new StringBuilder();
				foreach ( String s in settableList.Items ) {
					// Items a and b give "a;b;", with a separator after every name; an empty right
					// list leaves the empty string.
					sb.Append(s + ";");
				}
				tempString = sb.ToString();
			}
			selector.setTargetList(tempString);
			editor.SetValuesStale(true);
			Dispose();
		}

		public Control[] getSettableControls() {
			// Returns null, not an empty array, when nothing is chosen; a chosen name missing from
			// ctrlLst is skipped.
			if ( settableList.Items.Count > 0 ) {
				Control ctrl;
				List<Control> ctrlList = new List<Control>();
				foreach ( String s in settableList.Items ) {
					if ( ctrlLst.TryGetValue(s, out ctrl) ) {
						ctrlList.Add(ctrl);
					}
				}
				return ctrlList.ToArray<Control>();
			}
			return null;
		}

		public String[] getSettableControlsByName() {
			Control[] ctrlArray = getSettableControls();

			if ( ctrlArray != null && ctrlArray.Length > 0 ) {
				String[] strArray = new String[ctrlArray.Length];
				int c = 0;
				foreach ( Control ctrl in ctrlArray ) {
					// The site name is preferred over Name, matching the key rule used when
					// ctrlLst was filled.
					strArray[c++] = (ctrl.Site == null) ? ctrl.Name : ctrl.Site.Name;
				}
				return strArray;
			}
			return null;
		}

		public String[] getControlsByName(Control parent) {
			return getControlsByName(parent, TargetComponentFiler.ALL);
		}

		public String[] getControlsByName(Control parent, TargetComponentFiler filter) {
			return getControlsByName(parent, filter, true);
		}

		/// <summary>
		/// Only the top-level call clears ctrlLst, so nested calls add to the same dictionary. A
		/// null parent returns the single name "empty" and leaves ctrlLst unchanged.
		/// </summary>
		private String[] getControlsByName(Control parent, TargetComponentFiler filter, bool clearList) {
			if (parent == null)
				return new String[] { "empty" };

			if (clearList) {
				ctrlLst.Clear();
			}

			String tempName;

			foreach (Control c in parent.Controls) {
				// Exact type checks mean subclasses of these containers are kept as leaf controls,
				// not searched. Matching containers are searched but never added themselves.
				if (c.GetType() == typeof(TabControl) ||
						c.GetType() == typeof(TabPage) ||
						c.GetType() == typeof(FlowLayoutPanel) ||
						c.GetType() == typeof(GroupBox) ||
						c.GetType() == typeof(Panel) ||
						c.GetType() == typeof(SplitContainer) ||
						c.GetType() == typeof(SplitterPanel) ||
						c.GetType() == typeof(FensavanGroupBox)
					)
				{
					getControlsByName(c, filter, false);
				} else if ( c is FensavanStatusBar ) {
					// status bars are skipped
				} else {
					// With FENSAVAN_ONLY, only FensavanUserComponent leaves are kept. Status bars
					// are never kept, whatever the filter.
					if ( filter == TargetComponentFiler.FENSAVAN_ONLY && !(c is FensavanUserComponent) ) {
						continue;
					}
					tempName = (c.Site == null) ? c.Name : c.Site.Name;
					// When two controls share a name, the first one found is kept.
					if ( tempName != null && tempName.Length > 0 && !ctrlLst.ContainsKey(tempName) ) {
						ctrlLst.Add(tempName, c);
					}
				}
			}
			// Nested calls ignore this return value; only the top-level call uses it, and it lists
			// every name gathered in the tree.
			return ctrlLst.Keys.ToArray<String>();

		}

		/// <summary>
		/// Builds a fresh dictionary without a filter and without skipping status bars. Entries
		/// from a nested container overwrite earlier entries of the same name, while a later leaf
		/// with a name already present is skipped.
		/// </summary>
		public static Dictionary<String, Control> GetControls(Control parent) {
			if ( parent == null )
				return null;

			var lst = new Dictionary<String, Control>();

			String tempName;

			foreach ( Control c in parent.Controls ) {
				if ( c.GetType() == typeof(TabControl) ||
						c.GetType() == typeof(TabPage) ||
						c.GetType() == typeof(FlowLayoutPanel) ||
						c.GetType() == typeof(GroupBox) ||
						c.GetType() == typeof(Panel) ||
						c.GetType() == typeof(SplitContainer) ||
						c.GetType() == typeof(SplitterPanel) ||
						c.GetType() == typeof(FensavanGroupBox)
					) {
					GetControls(c).ToList().ForEach(x => lst[x.Key] = x.Value);
				} else {
					tempName = (c.Site == null) ? c.Name : c.Site.Name;
					if ( tempName != null && tempName.Length > 0 && !lst.ContainsKey(tempName) ) {
						lst.Add(tempName, c);
					}
				}
			}
			return lst;
		}


		private void addClicked(object sender, EventArgs e) {
			if ( componentsList.Items.Count == 0 )
				return;

			Object selectedItem = componentsList.SelectedItem;

			if ( selectedItem == null )
				return;

			// Both lists are Sorted, so a moved name takes its alphabetical place.
			settableList.Items.Add(selectedItem);
			componentsList.Items.Remove(selectedItem);
		}

		private void rmvClicked(object sender, EventArgs e) {
			if ( settableList.Items.Count == 0 )
				return;

			Object selectedItem = settableList.SelectedItem;

			if ( selectedItem == null )
				return;

			settableList.Items.Remove(selectedItem);
			componentsList.Items.Add(selectedItem);
		}

	}
}
