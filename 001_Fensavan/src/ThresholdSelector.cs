/*
 * A dialog for editing one threshold entry per link address on a FensavanTable. The table's
 * threshold list is split on ';' into an array whose positions line up with the address combo
 * entries. Choosing an address loads its entry into the edit boxes, and Apply writes the boxes
 * back into the array. OK joins the array back onto the table, while Cancel leaves the table
 * untouched. Both then dispose the form, and both dereference editor, so SetEditor must be called
 * before either button is clicked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FensavanTransport;

namespace Fensavan
{
    public class ThresholdSelector : Form
    {
        /// <summary>
        /// The component under edit; threshold strings are read and written only when it is also a
        /// FensavanTable (kept in at).
        /// </summary>
        private FensavanUserComponent fensavan;
        private FensavanTable         at;
        private ThresholdListEditor editor;
        private ThresholdListEditorValue editorValue;
        private string thresholdList = "";
        /// <summary>
        /// Entry i holds the threshold for combo item i, either "low:high" or a match string.
        /// </summary>
        private String[] thresholdArray;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.ToolTip ToolTip;
        private System.Windows.Forms.TextBox ThresholdLow;
        private System.Windows.Forms.Label ThresholdLowLabel;
        private System.Windows.Forms.Label ThresholdHighLabel;
        private System.Windows.Forms.TextBox ThresholdHigh;
        private System.Windows.Forms.Label ThresholdMatchLabel;
        private System.Windows.Forms.TextBox ThresholdMatch;
        private System.Windows.Forms.Label AddressLabel;
        private System.Windows.Forms.ComboBox AddressCombo;
        private System.Windows.Forms.Button ApplyButton;
        public void SetEditor(ThresholdListEditor editor)
        {
            this.editor = editor;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && ( components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.ThresholdLow = new System.Windows.Forms.TextBox();
            this.ThresholdLowLabel = new System.Windows.Forms.Label();
            this.ThresholdHighLabel = new System.Windows.Forms.Label();
            this.ThresholdHigh = new System.Windows.Forms.TextBox();
            this.ThresholdMatchLabel = new System.Windows.Forms.Label();
            this.ThresholdMatch = new System.Windows.Forms.TextBox();
            this.AddressLabel = new System.Windows.Forms.Label();
            this.AddressCombo = new System.Windows.Forms.ComboBox();
            this.ApplyButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.OKButton.Location = new System.Drawing.Point(98, 102);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(50, 24);
            this.OKButton.TabIndex = 5;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            this.CancelButton.Location = new System.Drawing.Point(154, 102);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(50, 24);
            this.CancelButton.TabIndex = 6;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            this.ThresholdLow.Location = new System.Drawing.Point(92, 40);
            this.ThresholdLow.Name = "ThresholdLow";
            this.ThresholdLow.Size = new System.Drawing.Size(69, 20);
            this.ThresholdLow.TabIndex = 7;
            this.ThresholdLowLabel.AutoSize = true;
            this.ThresholdLowLabel.Location = new System.Drawing.Point(12, 43);
            this.ThresholdLowLabel.Name = "ThresholdLowLabel";
            this.ThresholdLowLabel.Size = new System.Drawing.Size(80, 13);
            this.ThresholdLowLabel.TabIndex = 8;
            this.ThresholdLowLabel.Text = "Threshold Low:";
            this.ThresholdHighLabel.AutoSize = true;
            this.ThresholdHighLabel.Location = new System.Drawing.Point(167, 43);
            this.ThresholdHighLabel.Name = "ThresholdHighLabel";
            this.ThresholdHighLabel.Size = new System.Drawing.Size(32, 13);
            this.ThresholdHighLabel.TabIndex = 9;
            this.ThresholdHighLabel.Text = "High:";
            this.ThresholdHigh.Location = new System.Drawing.Point(199, 40);
            this.ThresholdHigh.Name = "ThresholdHigh";
            this.ThresholdHigh.Size = new System.Drawing.Size(72, 20);
            this.ThresholdHigh.TabIndex = 10;
            this.ThresholdMatchLabel.AutoSize = true;
            this.ThresholdMatchLabel.Location = new System.Drawing.Point(12, 76);
            this.ThresholdMatchLabel.Name = "ThresholdMatchLabel";
            this.ThresholdMatchLabel.Size = new System.Drawing.Size(84, 13);
            this.ThresholdMatchLabel.TabIndex = 11;
            this.ThresholdMatchLabel.Text = "Matching String:";
            this.ThresholdMatch.Location = new System.Drawing.Point(102, 76);
            this.ThresholdMatch.Name = "ThresholdMatch";
            this.ThresholdMatch.Size = new System.Drawing.Size(170, 20);
            this.ThresholdMatch.TabIndex = 12;
            this.AddressLabel.AutoSize = true;
            this.AddressLabel.Location = new System.Drawing.Point(12, 9);
            this.AddressLabel.Name = "AddressLabel";
            this.AddressLabel.Size = new System.Drawing.Size(51, 13);
            this.AddressLabel.TabIndex = 13;
            this.AddressLabel.Text = "Apply to :";
            this.AddressCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AddressCombo.FormattingEnabled = true;
            this.AddressCombo.Location = new System.Drawing.Point(69, 6);
            this.AddressCombo.Name = "AddressCombo";
            this.AddressCombo.Size = new System.Drawing.Size(203, 21);
            this.AddressCombo.TabIndex = 14;
            this.AddressCombo.SelectedIndexChanged += new System.EventHandler(this.AddressChanged);
            this.ApplyButton.Location = new System.Drawing.Point(222, 102);
            this.ApplyButton.Name = "ApplyButton";
            this.ApplyButton.Size = new System.Drawing.Size(50, 24);
            this.ApplyButton.TabIndex = 15;
            this.ApplyButton.Text = "Apply";
            this.ApplyButton.UseVisualStyleBackColor = true;
            this.ApplyButton.Click += new System.EventHandler(this.ApplyClicked);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 132);
            this.ControlBox = false;
            this.Controls.Add(this.ApplyButton);
            this.Controls.Add(this.AddressCombo);
            this.Controls.Add(this.AddressLabel);
            this.Controls.Add(this.ThresholdMatch);
            this.Controls.Add(this.ThresholdMatchLabel);
            this.Controls.Add(this.ThresholdHigh);
            this.Controls.Add(this.ThresholdHighLabel);
            this.Controls.Add(this.ThresholdLowLabel);
            this.Controls.Add(this.ThresholdLow);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OKButton);
            this.Name = "ThresholdSelector";
            this.Text = "Threshold Editor";
            this.Click += new System.EventHandler(this.ApplyClicked);
            string tt = "currently assigned link addresses";
            this.ToolTip.SetToolTip(this.AddressCombo, tt);
            this.ToolTip.SetToolTip(this.AddressLabel, tt);
            tt = "apply the current threshold conditions to the selected link address"; 
            this.ToolTip.SetToolTip(this.ApplyButton, tt);
            tt = "Low warning threshold to apply to number value links";
            this.ToolTip.SetToolTip(this.ThresholdLow, tt);
            this.ToolTip.SetToolTip(this.ThresholdLowLabel, tt);
            tt = "High warning threshold to apply to number value links";
            this.ToolTip.SetToolTip(this.ThresholdHigh, tt);
            this.ToolTip.SetToolTip(this.ThresholdHighLabel, tt);
            tt = "regular expression (value must contain) to use for (high) warning for sting value links";
            this.ToolTip.SetToolTip(this.ThresholdMatch, tt);
            this.ToolTip.SetToolTip(this.ThresholdMatchLabel, tt);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        public ThresholdSelector(FensavanUserComponent fensavan)
        {
            InitializeComponent();
            this.fensavan = fensavan;
            if (fensavan is FensavanTable)
            {
                at = (FensavanTable)fensavan;
            }
            initSettings();
            if (at != null) {
                editorValue = new ThresholdListEditorValue(at.GetThresholdListString(), fensavan);
            }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // Each entry gets a trailing ';', so the split list "a;b" is stored back as "a;b;".
            foreach (String thr in thresholdArray) {
                sb.Append(thr + ";");
            }
            thresholdList = sb.ToString();
            if (at != null) {
                at.SetThresholdListString(thresholdList);
            }
            // Flags the editor's values as stale after a commit; Cancel below passes false
            // instead.
            editor.SetValuesStale(true);
            Dispose();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            editor.SetValuesStale(false);
            Dispose();
        }
        
        private void initSettings()
        {
            if (at != null) {
                thresholdList = at.GetThresholdListString();
            }
            // An empty list still yields one entry, [""]; "1:5;err" yields ["1:5","err"].
            thresholdArray = thresholdList.Split(new char[] { ';' });
            if (fensavan != null ) {
                FensavanUserComponent.LinkGroupListItem[] linkgroups = fensavan.GetAutoGroupLinks();
                // With no link groups the combo stays empty and nothing is preselected.
                if (linkgroups == null) {
                    return;
                }
                foreach (FensavanUserComponent.LinkGroupListItem gl in linkgroups) {
                    AddressCombo.Items.Add(gl.GetAddress() + " " + gl.GetProperty());
                }
            }       
            if (AddressCombo.Items.Count == 0) {
                return;
            }
            // Preselects the first address by its text.
            AddressCombo.Text = (AddressCombo.Items[0] as String);
        }

        /// <summary>
        /// Also wired to a click on the form itself.
        /// </summary>
        private void ApplyClicked(object sender, EventArgs e)
        {
            int idx     = AddressCombo.SelectedIndex;
            if (idx < 0) {
                return;
            }
            int length_ = thresholdArray != null ? thresholdArray.Length : 0;
            String newThreshold;
            if (idx >= length_ ) {
                // Grows the array up to the selected index and fills the new slots with "" rather
                // than null, since AddressChanged calls Contains on entries.
                Array.Resize(ref thresholdArray, idx + 1);
                for (int i = length_; i < thresholdArray.Length; i++) {
                    thresholdArray[i] = "";
                }
            }
            newThreshold = ThresholdMatch.Text;
            // A non-empty match string takes precedence; otherwise low " 3 " and high "9" give
            // "3:9".
            if (newThreshold.Length == 0) {
                newThreshold = ThresholdLow.Text.Trim() + ":" + ThresholdHigh.Text.Trim();
            }
            thresholdArray[idx] = newThreshold;
        }

        private void AddressChanged(object sender, EventArgs e)
        {
            int idx        = AddressCombo.SelectedIndex;
            // An index past the end of the array shows as an empty entry.
            String current = idx < thresholdArray.Length ? thresholdArray[idx] : "";
            // A ':' marks a numeric range, so "3:9" sets low 3 and high 9 and clears the match
            // box; any other entry goes to the match box.
            if (current.Contains(':')) {
                String[] bounds = current.Split(new char[] { ':' });
                ThresholdLow.Text  = bounds[0];
                ThresholdHigh.Text = bounds[1];
                ThresholdMatch.Text = "";
            } else {
                ThresholdMatch.Text = current;
                ThresholdLow.Text   = "";
                ThresholdHigh.Text  = "";
            }
        }
    }
}
