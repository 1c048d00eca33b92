using System;
using System.Windows.Forms;
using System.Drawing;
using FensavanTransport;
using Fensavan;

namespace Fensavan{
	partial class FensavanCheckBox{

		#region Windows
			protected void SetReadOnly(bool value){		this.Enabled = !value;		}
		#endregion Windows

		private System.Windows.Forms.CheckBox checkBox;

		#region web interface elements
			private string cbText = "Fensavan CheckBox";
			private double selectedVal = 1;
			private double deSelectedVal = 0;
			private int selectedBit = -1;	//-1 is no bit/value selection - otherwise select the bit to toggle
			private int bitValue;
			private int lastLinkStatus = 39321;
			private Color tmpColor;
			private bool hasLnkError = false;
			private string[] checkStateText = new string[]{"on", "off"};
			private string deviceText = "";
			private bool showCheckedDialog = true;
		#endregion

	
		public FensavanCheckBox()
		{
			InitializeComponent();
			SetDefaultUpdater(this.defaultUpdate);
			setControlsList(new Control[]{this.checkBox}, true);
			SetLateInitializerProlog(initTransportInfo);
			SetReadOnlyDelegate(this.SetReadOnly);
			StartLateInitialization();//Takes care of partial autoLink initialization if component is in a form.
		}//FensavanCheckBox()

		private void InitializeComponent()	{
			this.checkBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			//
			// checkBox
			//
			this.checkBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.checkBox.AutoSize = true;
			this.checkBox.Location = new System.Drawing.Point(3, 3);
			this.checkBox.Name = "checkBox";
			this.checkBox.Size = new System.Drawing.Size(103, 17);
			this.checkBox.TabIndex = 0;
			this.checkBox.Text = "Fensavan CheckBox";
			this.checkBox.UseVisualStyleBackColor = true;
			this.checkBox.Click += new System.EventHandler(this.checkBox_Click);
			//
			// FensavanCheckBox
			//
			this.Controls.Add(this.checkBox);
			this.Name = "FensavanCheckBox";
			this.Size = new System.Drawing.Size(110, 21);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

	}//FensavanCheckBox()
}//namespace
