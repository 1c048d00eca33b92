using System;

namespace Fensavan
{
	public partial class FensavanButton : FensavanUserComponent
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Button = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// Button
			// 
			this.Button.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Button.Location = new System.Drawing.Point(0, 0);
			this.Button.Margin = new System.Windows.Forms.Padding(0);
			this.Button.Name = "Button";
			this.Button.Size = new System.Drawing.Size(90, 33);
			this.Button.TabIndex = 0;
			this.Button.Text = "Fensavan Button";
			this.Button.UseVisualStyleBackColor = true;
			this.Button.Click += new System.EventHandler(this.ButtonClicked);
			// 
			// FensavanButton
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.Button);
			this.Name = "FensavanButton";
			this.Size = new System.Drawing.Size(90, 33);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Button Button;
	}
}
