using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Fensavan
	{
	public class FrmProperties : Form
	{
		
		private FensavanVideo vid;
		private PropertyGrid propertyGrid1;
		private System.Windows.Forms.Button btn_Cancel;

		public FrmProperties(FensavanVideo vid)
		{
			this.vid=vid;
			InitializeComponent();

			propertyGrid1.SelectedObject = vid;
			propertyGrid1.BrowsableAttributes = new AttributeCollection(new CategoryAttribute("Fensavan.Video"));
		}

		
		//Cancel
		private void btn_Cancel_Click(object sender, System.EventArgs e)
		{
			Dispose();
		}

	
		private void InitializeComponent()
		{
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.btn_Cancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.LineColor = System.Drawing.SystemColors.ControlDark;
			this.propertyGrid1.Location = new System.Drawing.Point(3, 12);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
			this.propertyGrid1.Size = new System.Drawing.Size(285, 576);
			this.propertyGrid1.TabIndex = 0;
			this.propertyGrid1.ToolbarVisible = false;
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.DialogResult = DialogResult.Cancel;
			this.btn_Cancel.Location = new System.Drawing.Point(206, 602);
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new System.Drawing.Size(75, 23);
			this.btn_Cancel.TabIndex = 2;
			this.btn_Cancel.Text = "Close";
			this.btn_Cancel.UseVisualStyleBackColor = true;
			this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
			// 
			// FrmProperties
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(293, 637);
			this.ControlBox = false;
			this.Controls.Add(this.btn_Cancel);
			this.Controls.Add(this.propertyGrid1);
			this.Name = "FrmProperties";
			this.Text = "Preferences";
			this.ResumeLayout(false);

		}

	}
}
