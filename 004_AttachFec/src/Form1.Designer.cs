using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AttachFec
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class Form1 : System.Windows.Forms.Form
	{
		
		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Panel1 = new System.Windows.Forms.Panel();
			this.Label1 = new System.Windows.Forms.Label();
			this.dbg4Button = new System.Windows.Forms.RadioButton();
			this.dbg3Button = new System.Windows.Forms.RadioButton();
			this.dbg2Button = new System.Windows.Forms.RadioButton();
			this.dbg1Button = new System.Windows.Forms.RadioButton();
			this.dbgButton = new System.Windows.Forms.RadioButton();
			this.cmdSecurity = new System.Windows.Forms.Button();
			this.cmdVersion = new System.Windows.Forms.Button();
			this.cmdTime = new System.Windows.Forms.Button();
			this.cmdModules = new System.Windows.Forms.Button();
			this.cmdStats = new System.Windows.Forms.Button();
			this.cmdConnections = new System.Windows.Forms.Button();
			this.cmdContracts = new System.Windows.Forms.Button();
			this.cmdClients = new System.Windows.Forms.Button();
			this.cmdHelp = new System.Windows.Forms.Button();
			this.sendCmd = new System.Windows.Forms.Button();
			this.cmdFwd = new System.Windows.Forms.Button();
			this.cmdBack = new System.Windows.Forms.Button();
			this.cmdText = new System.Windows.Forms.TextBox();
			this.statusLabel = new System.Windows.Forms.Label();
			this.Timer1 = new System.Windows.Forms.Timer(this.components);
			this.outputText = new System.Windows.Forms.RichTextBox();
			this.Panel1.SuspendLayout();
			this.SuspendLayout();
			//
			//Panel1
			//
			this.Panel1.Controls.Add(this.Label1);
			this.Panel1.Controls.Add(this.dbg4Button);
			this.Panel1.Controls.Add(this.dbg3Button);
			this.Panel1.Controls.Add(this.dbg2Button);
			this.Panel1.Controls.Add(this.dbg1Button);
			this.Panel1.Controls.Add(this.dbgButton);
			this.Panel1.Controls.Add(this.cmdSecurity);
			this.Panel1.Controls.Add(this.cmdVersion);
			this.Panel1.Controls.Add(this.cmdTime);
			this.Panel1.Controls.Add(this.cmdModules);
			this.Panel1.Controls.Add(this.cmdStats);
			this.Panel1.Controls.Add(this.cmdConnections);
			this.Panel1.Controls.Add(this.cmdContracts);
			this.Panel1.Controls.Add(this.cmdClients);
			this.Panel1.Controls.Add(this.cmdHelp);
			this.Panel1.Controls.Add(this.sendCmd);
			this.Panel1.Controls.Add(this.cmdFwd);
			this.Panel1.Controls.Add(this.cmdBack);
			this.Panel1.Controls.Add(this.cmdText);
			this.Panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.Panel1.Location = new System.Drawing.Point(0, 0);
			this.Panel1.Name = "Panel1";
			this.Panel1.Size = new System.Drawing.Size(855, 64);
			this.Panel1.TabIndex = 0;
			//
			//Label1
			//
			this.Label1.AutoSize = true;
			this.Label1.Location = new System.Drawing.Point(589, 41);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(68, 13);
			this.Label1.TabIndex = 18;
			this.Label1.Text = "debug level :";
			//
			//dbg4Button
			//
			this.dbg4Button.AutoSize = true;
			this.dbg4Button.Location = new System.Drawing.Point(814, 36);
			this.dbg4Button.Name = "dbg4Button";
			this.dbg4Button.Size = new System.Drawing.Size(31, 17);
			this.dbg4Button.TabIndex = 17;
			this.dbg4Button.TabStop = true;
			this.dbg4Button.Text = "4";
			this.dbg4Button.UseVisualStyleBackColor = true;
			//
			//dbg3Button
			//
			this.dbg3Button.AutoSize = true;
			this.dbg3Button.Location = new System.Drawing.Point(777, 36);
			this.dbg3Button.Name = "dbg3Button";
			this.dbg3Button.Size = new System.Drawing.Size(31, 17);
			this.dbg3Button.TabIndex = 16;
			this.dbg3Button.TabStop = true;
			this.dbg3Button.Text = "3";
			this.dbg3Button.UseVisualStyleBackColor = true;
			//
			//dbg2Button
			//
			this.dbg2Button.AutoSize = true;
			this.dbg2Button.Location = new System.Drawing.Point(740, 37);
			this.dbg2Button.Name = "dbg2Button";
			this.dbg2Button.Size = new System.Drawing.Size(31, 17);
			this.dbg2Button.TabIndex = 15;
			this.dbg2Button.TabStop = true;
			this.dbg2Button.Text = "2";
			this.dbg2Button.UseVisualStyleBackColor = true;
			//
			//dbg1Button
			//
			this.dbg1Button.AutoSize = true;
			this.dbg1Button.Location = new System.Drawing.Point(703, 37);
			this.dbg1Button.Name = "dbg1Button";
			this.dbg1Button.Size = new System.Drawing.Size(31, 17);
			this.dbg1Button.TabIndex = 14;
			this.dbg1Button.TabStop = true;
			this.dbg1Button.Text = "1";
			this.dbg1Button.UseVisualStyleBackColor = true;
			//
			//dbgButton
			//
			this.dbgButton.AutoSize = true;
			this.dbgButton.Location = new System.Drawing.Point(660, 37);
			this.dbgButton.Name = "dbgButton";
			this.dbgButton.Size = new System.Drawing.Size(37, 17);
			this.dbgButton.TabIndex = 13;
			this.dbgButton.TabStop = true;
			this.dbgButton.Text = "off";
			this.dbgButton.UseVisualStyleBackColor = true;
			//
			//cmdSecurity
			//
			this.cmdSecurity.AutoSize = true;
			this.cmdSecurity.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cmdSecurity.Location = new System.Drawing.Point(523, 32);
			this.cmdSecurity.MinimumSize = new System.Drawing.Size(60, 25);
			this.cmdSecurity.Name = "cmdSecurity";
			this.cmdSecurity.Size = new System.Drawing.Size(60, 25);
			this.cmdSecurity.TabIndex = 12;
			this.cmdSecurity.Text = "settings";
			this.cmdSecurity.UseVisualStyleBackColor = true;
			//
			//cmdVersion
			//
			this.cmdVersion.AutoSize = true;
			this.cmdVersion.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cmdVersion.Location = new System.Drawing.Point(457, 32);
			this.cmdVersion.MinimumSize = new System.Drawing.Size(60, 25);
			this.cmdVersion.Name = "cmdVersion";
			this.cmdVersion.Size = new System.Drawing.Size(60, 25);
			this.cmdVersion.TabIndex = 11;
			this.cmdVersion.Text = "version";
			this.cmdVersion.UseVisualStyleBackColor = true;
			//
			//cmdTime
			//
			this.cmdTime.AutoSize = true;
			this.cmdTime.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cmdTime.Location = new System.Drawing.Point(400, 32);
			this.cmdTime.MinimumSize = new System.Drawing.Size(50, 25);
			this.cmdTime.Name = "cmdTime";
			this.cmdTime.Size = new System.Drawing.Size(50, 25);
			this.cmdTime.TabIndex = 10;
			this.cmdTime.Text = "time";
			this.cmdTime.UseVisualStyleBackColor = true;
			//
			//cmdModules
			//
			this.cmdModules.AutoSize = true;
			this.cmdModules.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cmdModules.Location = new System.Drawing.Point(334, 32);
			this.cmdModules.MinimumSize = new System.Drawing.Size(60, 25);
			this.cmdModules.Name = "cmdModules";
			this.cmdModules.Size = new System.Drawing.Size(60, 25);
			this.cmdModules.TabIndex = 9;
			this.cmdModules.Text = "modules";
			this.cmdModules.UseVisualStyleBackColor = true;
			//
			//cmdStats
			//
			this.cmdStats.AutoSize = true;
			this.cmdStats.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cmdStats.Location = new System.Drawing.Point(278, 32);
			this.cmdStats.MinimumSize = new System.Drawing.Size(50, 25);
			this.cmdStats.Name = "cmdStats";
			this.cmdStats.Size = new System.Drawing.Size(50, 25);
			this.cmdStats.TabIndex = 8;
			this.cmdStats.Text = "stats";
			this.cmdStats.UseVisualStyleBackColor = true;
			//
			//cmdConnections
			//
			this.cmdConnections.AutoSize = true;
			this.cmdConnections.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cmdConnections.Location = new System.Drawing.Point(197, 32);
			this.cmdConnections.MinimumSize = new System.Drawing.Size(75, 25);
			this.cmdConnections.Name = "cmdConnections";
			this.cmdConnections.Size = new System.Drawing.Size(75, 25);
			this.cmdConnections.TabIndex = 7;
			this.cmdConnections.Text = "connections";
			this.cmdConnections.UseVisualStyleBackColor = true;
			//
			//cmdContracts
			//
			this.cmdContracts.AutoSize = true;
			this.cmdContracts.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cmdContracts.Location = new System.Drawing.Point(126, 32);
			this.cmdContracts.MinimumSize = new System.Drawing.Size(65, 25);
			this.cmdContracts.Name = "cmdContracts";
			this.cmdContracts.Size = new System.Drawing.Size(65, 25);
			this.cmdContracts.TabIndex = 6;
			this.cmdContracts.Text = "contracts";
			this.cmdContracts.UseVisualStyleBackColor = true;
			//
			//cmdClients
			//
			this.cmdClients.AutoSize = true;
			this.cmdClients.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cmdClients.Location = new System.Drawing.Point(70, 32);
			this.cmdClients.MinimumSize = new System.Drawing.Size(50, 25);
			this.cmdClients.Name = "cmdClients";
			this.cmdClients.Size = new System.Drawing.Size(50, 25);
			this.cmdClients.TabIndex = 5;
			this.cmdClients.Text = "clients";
			this.cmdClients.UseVisualStyleBackColor = true;
			//
			//cmdHelp
			//
			this.cmdHelp.AutoSize = true;
			this.cmdHelp.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cmdHelp.Location = new System.Drawing.Point(14, 32);
			this.cmdHelp.MinimumSize = new System.Drawing.Size(50, 25);
			this.cmdHelp.Name = "cmdHelp";
			this.cmdHelp.Size = new System.Drawing.Size(50, 25);
			this.cmdHelp.TabIndex = 4;
			this.cmdHelp.Text = "help";
			this.cmdHelp.UseVisualStyleBackColor = true;
			//
			//sendCmd
			//
			this.sendCmd.AutoSize = true;
			this.sendCmd.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.sendCmd.Location = new System.Drawing.Point(600, 7);
			this.sendCmd.MinimumSize = new System.Drawing.Size(50, 23);
			this.sendCmd.Name = "sendCmd";
			this.sendCmd.Size = new System.Drawing.Size(50, 23);
			this.sendCmd.TabIndex = 3;
			this.sendCmd.Text = "send";
			this.sendCmd.UseVisualStyleBackColor = true;
			//
			//cmdFwd
			//
			this.cmdFwd.AutoSize = true;
			this.cmdFwd.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cmdFwd.Location = new System.Drawing.Point(564, 7);
			this.cmdFwd.MinimumSize = new System.Drawing.Size(35, 23);
			this.cmdFwd.Name = "cmdFwd";
			this.cmdFwd.Size = new System.Drawing.Size(35, 23);
			this.cmdFwd.TabIndex = 2;
			this.cmdFwd.Text = ">";
			this.cmdFwd.UseVisualStyleBackColor = true;
			//
			//cmdBack
			//
			this.cmdBack.AutoSize = true;
			this.cmdBack.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cmdBack.Location = new System.Drawing.Point(525, 7);
			this.cmdBack.MinimumSize = new System.Drawing.Size(35, 23);
			this.cmdBack.Name = "cmdBack";
			this.cmdBack.Size = new System.Drawing.Size(35, 23);
			this.cmdBack.TabIndex = 1;
			this.cmdBack.Text = "<";
			this.cmdBack.UseVisualStyleBackColor = true;
			//
			//cmdText
			//
			this.cmdText.Location = new System.Drawing.Point(14, 9);
			this.cmdText.Name = "cmdText";
			this.cmdText.Size = new System.Drawing.Size(508, 20);
			this.cmdText.TabIndex = 0;
			this.cmdText.Text = "help";
			//
			//statusLabel
			//
			this.statusLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.statusLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.statusLabel.Location = new System.Drawing.Point(0, 430);
			this.statusLabel.MinimumSize = new System.Drawing.Size(825, 15);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(855, 15);
			this.statusLabel.TabIndex = 2;
			//
			//Timer1
			//
			this.Timer1.Interval = 50;
			//
			//outputText
			//
			this.outputText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.outputText.Location = new System.Drawing.Point(0, 64);
			this.outputText.Name = "outputText";
			this.outputText.Size = new System.Drawing.Size(855, 366);
			this.outputText.TabIndex = 3;
			this.outputText.Text = "";
			//
			//Form1
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.ClientSize = new System.Drawing.Size(855, 445);
			this.Controls.Add(this.outputText);
			this.Controls.Add(this.statusLabel);
			this.Controls.Add(this.Panel1);
			this.MaximumSize = new System.Drawing.Size(1200, 600);
			this.MinimumSize = new System.Drawing.Size(800, 400);
			this.Name = "Form1";
			this.Text = "FEC Activity";
			this.Panel1.ResumeLayout(false);
			this.Panel1.PerformLayout();
			this.ResumeLayout(false);
		}
		
		private System.Windows.Forms.Panel _Panel1;
		
		internal virtual System.Windows.Forms.Panel Panel1 {
			get { return _Panel1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Panel1 = value; }
		}
		
		private System.Windows.Forms.Button _cmdFwd;
		
		internal virtual System.Windows.Forms.Button cmdFwd {
			get { return _cmdFwd; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = cmdFwd_Click;
				if (_cmdFwd != null) {
					_cmdFwd.Click -= handler;
				}
				_cmdFwd = value;
				if (_cmdFwd != null) {
					_cmdFwd.Click += handler;
				}
			}
		}
		
		private System.Windows.Forms.Button _cmdBack;
		
		internal virtual System.Windows.Forms.Button cmdBack {
			get { return _cmdBack; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = cmdBack_Click;
				if (_cmdBack != null) {
					_cmdBack.Click -= handler;
				}
				_cmdBack = value;
				if (_cmdBack != null) {
					_cmdBack.Click += handler;
				}
			}
		}
		
		private TextBox _cmdText;
		
		internal virtual TextBox cmdText {
			get { return _cmdText; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				KeyEventHandler handler = cmdText_KeyDown;
				if (_cmdText != null) {
					_cmdText.KeyDown -= handler;
				}
				_cmdText = value;
				if (_cmdText != null) {
					_cmdText.KeyDown += handler;
				}
			}
		}
		
		private System.Windows.Forms.Button _cmdVersion;
		
		internal virtual System.Windows.Forms.Button cmdVersion {
			get { return _cmdVersion; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = cmdVersion_Click;
				if (_cmdVersion != null) {
					_cmdVersion.Click -= handler;
				}
				_cmdVersion = value;
				if (_cmdVersion != null) {
					_cmdVersion.Click += handler;
				}
			}
		}
		
		private System.Windows.Forms.Button _cmdTime;
		
		internal virtual System.Windows.Forms.Button cmdTime {
			get { return _cmdTime; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = cmdTime_Click;
				if (_cmdTime != null) {
					_cmdTime.Click -= handler;
				}
				_cmdTime = value;
				if (_cmdTime != null) {
					_cmdTime.Click += handler;
				}
			}
		}
		
		private System.Windows.Forms.Button _cmdModules;
		
		internal virtual System.Windows.Forms.Button cmdModules {
			get { return _cmdModules; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = cmdModules_Click;
				if (_cmdModules != null) {
					_cmdModules.Click -= handler;
				}
				_cmdModules = value;
				if (_cmdModules != null) {
					_cmdModules.Click += handler;
				}
			}
		}
		
		private System.Windows.Forms.Button _cmdStats;
		
		internal virtual System.Windows.Forms.Button cmdStats {
			get { return _cmdStats; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = cmdStats_Click;
				if (_cmdStats != null) {
					_cmdStats.Click -= handler;
				}
				_cmdStats = value;
				if (_cmdStats != null) {
					_cmdStats.Click += handler;
				}
			}
		}
		
		private System.Windows.Forms.Button _cmdConnections;
		
		internal virtual System.Windows.Forms.Button cmdConnections {
			get { return _cmdConnections; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = cmdConnections_Click;
				if (_cmdConnections != null) {
					_cmdConnections.Click -= handler;
				}
				_cmdConnections = value;
				if (_cmdConnections != null) {
					_cmdConnections.Click += handler;
				}
			}
		}
		
		private System.Windows.Forms.Button _cmdContracts;
		
		internal virtual System.Windows.Forms.Button cmdContracts {
			get { return _cmdContracts; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = cmdContracts_Click;
				if (_cmdContracts != null) {
					_cmdContracts.Click -= handler;
				}
				_cmdContracts = value;
				if (_cmdContracts != null) {
					_cmdContracts.Click += handler;
				}
			}
		}
		
		private System.Windows.Forms.Button _cmdClients;
		
		internal virtual System.Windows.Forms.Button cmdClients {
			get { return _cmdClients; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = cmdClients_Click;
				if (_cmdClients != null) {
					_cmdClients.Click -= handler;
				}
				_cmdClients = value;
				if (_cmdClients != null) {
					_cmdClients.Click += handler;
				}
			}
		}
		
		private System.Windows.Forms.Button _cmdHelp;
		
		internal virtual System.Windows.Forms.Button cmdHelp {
			get { return _cmdHelp; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = cmdHelp_Click;
				if (_cmdHelp != null) {
					_cmdHelp.Click -= handler;
				}
				_cmdHelp = value;
				if (_cmdHelp != null) {
					_cmdHelp.Click += handler;
				}
			}
		}
		
		private System.Windows.Forms.Button _sendCmd;
		
		internal virtual System.Windows.Forms.Button sendCmd {
			get { return _sendCmd; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = sendCmd_Click;
				if (_sendCmd != null) {
					_sendCmd.Click -= handler;
				}
				_sendCmd = value;
				if (_sendCmd != null) {
					_sendCmd.Click += handler;
				}
			}
		}
		
		private System.Windows.Forms.Button _cmdSecurity;
		
		internal virtual System.Windows.Forms.Button cmdSecurity {
			get { return _cmdSecurity; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = cmdSecurity_Click;
				if (_cmdSecurity != null) {
					_cmdSecurity.Click -= handler;
				}
				_cmdSecurity = value;
				if (_cmdSecurity != null) {
					_cmdSecurity.Click += handler;
				}
			}
		}
		
		private System.Windows.Forms.Label _statusLabel;
		
		internal virtual System.Windows.Forms.Label statusLabel {
			get { return _statusLabel; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _statusLabel = value; }
		}
		
		private System.Windows.Forms.Timer _Timer1;
		
		internal virtual System.Windows.Forms.Timer Timer1 {
			get { return _Timer1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = Timer1_Tick;
				if (_Timer1 != null) {
					_Timer1.Tick -= handler;
				}
				_Timer1 = value;
				if (_Timer1 != null) {
					_Timer1.Tick += handler;
				}
			}
		}
		
		private System.Windows.Forms.RichTextBox _outputText;
		
		internal virtual System.Windows.Forms.RichTextBox outputText {
			get { return _outputText; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _outputText = value; }
		}
		
		private System.Windows.Forms.RadioButton _dbgButton;
		
		internal virtual System.Windows.Forms.RadioButton dbgButton {
			get { return _dbgButton; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = dbgButton_CheckedChanged;
				if (_dbgButton != null) {
					_dbgButton.CheckedChanged -= handler;
				}
				_dbgButton = value;
				if (_dbgButton != null) {
					_dbgButton.CheckedChanged += handler;
				}
			}
		}
		
		private System.Windows.Forms.RadioButton _dbg1Button;
		
		internal virtual System.Windows.Forms.RadioButton dbg1Button {
			get { return _dbg1Button; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = dbg1Button_CheckedChanged;
				if (_dbg1Button != null) {
					_dbg1Button.CheckedChanged -= handler;
				}
				_dbg1Button = value;
				if (_dbg1Button != null) {
					_dbg1Button.CheckedChanged += handler;
				}
			}
		}
		
		private System.Windows.Forms.RadioButton _dbg4Button;
		
		internal virtual System.Windows.Forms.RadioButton dbg4Button {
			get { return _dbg4Button; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = dbg4Button_CheckedChanged;
				if (_dbg4Button != null) {
					_dbg4Button.CheckedChanged -= handler;
				}
				_dbg4Button = value;
				if (_dbg4Button != null) {
					_dbg4Button.CheckedChanged += handler;
				}
			}
		}
		
		private System.Windows.Forms.RadioButton _dbg3Button;
		
		internal virtual System.Windows.Forms.RadioButton dbg3Button {
			get { return _dbg3Button; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = dbg3Button_CheckedChanged;
				if (_dbg3Button != null) {
					_dbg3Button.CheckedChanged -= handler;
				}
				_dbg3Button = value;
				if (_dbg3Button != null) {
					_dbg3Button.CheckedChanged += handler;
				}
			}
		}
		
		private System.Windows.Forms.RadioButton _dbg2Button;
		
		internal virtual System.Windows.Forms.RadioButton dbg2Button {
			get { return _dbg2Button; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = dbg2Button_CheckedChanged;
				if (_dbg2Button != null) {
					_dbg2Button.CheckedChanged -= handler;
				}
				_dbg2Button = value;
				if (_dbg2Button != null) {
					_dbg2Button.CheckedChanged += handler;
				}
			}
		}
		
		private System.Windows.Forms.Label _Label1;
		
		internal virtual System.Windows.Forms.Label Label1 {
			get { return _Label1; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _Label1 = value; }
		}
	}
}
