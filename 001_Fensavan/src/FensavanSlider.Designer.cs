namespace Fensavan
{

    partial class FensavanSlider
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox Label;
        private System.Windows.Forms.Button SaveReferenceButton;
        private System.Windows.Forms.Button ApplyButton;
        private System.Windows.Forms.Button ResetButton;
        private System.Windows.Forms.Button IncrPP;
        private System.Windows.Forms.Button IncrMM;
        private System.Windows.Forms.CheckBox ContinuousCheck;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label LastLabel;
        private System.Windows.Forms.Label ReadbackLabel;
        private System.Windows.Forms.Label DescLabel;
        private System.Windows.Forms.Label MidLabel;
        private System.Windows.Forms.Label MaxLabel;
        private System.Windows.Forms.Label MinLabel;
        private System.Windows.Forms.Button IncrM;
        private System.Windows.Forms.Button IncrP;
        private System.Windows.Forms.TrackBar Slider;
        private System.Windows.Forms.CheckBox LockCheck;
        private needlePanel panel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.LockCheck = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.Label = new System.Windows.Forms.TextBox();
            this.SaveReferenceButton = new System.Windows.Forms.Button();
            this.ApplyButton = new System.Windows.Forms.Button();
            this.ResetButton = new System.Windows.Forms.Button();
            this.IncrPP = new System.Windows.Forms.Button();
            this.IncrMM = new System.Windows.Forms.Button();
            this.ContinuousCheck = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.LastLabel = new System.Windows.Forms.Label();
            this.ReadbackLabel = new System.Windows.Forms.Label();
            this.DescLabel = new System.Windows.Forms.Label();
            this.MidLabel = new System.Windows.Forms.Label();
            this.MaxLabel = new System.Windows.Forms.Label();
            this.MinLabel = new System.Windows.Forms.Label();
            this.IncrM = new System.Windows.Forms.Button();
            this.IncrP = new System.Windows.Forms.Button();
            this.Slider = new System.Windows.Forms.TrackBar();
            this.panel1 = new Fensavan.needlePanel();
            ((System.ComponentModel.ISupportInitialize)(this.Slider)).BeginInit();
            this.SuspendLayout();
            // 
            // LockCheck
            // 
            this.LockCheck.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.LockCheck.AutoSize = true;
            this.LockCheck.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LockCheck.Location = new System.Drawing.Point(230, 55);
            this.LockCheck.Name = "LockCheck";
            this.LockCheck.Size = new System.Drawing.Size(84, 18);
            this.LockCheck.TabIndex = 46;
            this.LockCheck.Text = "lock access";
            this.LockCheck.UseVisualStyleBackColor = true;
            this.LockCheck.Click += new System.EventHandler(this.ApplyLockClick);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 1F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(3, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(168, 2);
            this.label3.TabIndex = 45;
            this.label3.Text = "----------------------------------------------------------------------------------" +
    "------------------------------------------------------------";
            // 
            // Label
            // 
            this.Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.Label.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label.Location = new System.Drawing.Point(55, 53);
            this.Label.MinimumSize = new System.Drawing.Size(50, 20);
            this.Label.Name = "Label";
            this.Label.Size = new System.Drawing.Size(60, 20);
            this.Label.TabIndex = 44;
            this.Label.Text = "000.000";
            this.Label.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.Label.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.LabelDoubleCLick);
            // 
            // SaveReferenceButton
            // 
            this.SaveReferenceButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.SaveReferenceButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SaveReferenceButton.Location = new System.Drawing.Point(226, 22);
            this.SaveReferenceButton.Name = "SaveReferenceButton";
            this.SaveReferenceButton.Size = new System.Drawing.Size(40, 22);
            this.SaveReferenceButton.TabIndex = 43;
            this.SaveReferenceButton.Text = "ref";
            this.SaveReferenceButton.UseVisualStyleBackColor = true;
            this.SaveReferenceButton.Click += new System.EventHandler(this.SaveReferenceClick);
            // 
            // ApplyButton
            // 
            this.ApplyButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ApplyButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ApplyButton.Location = new System.Drawing.Point(183, 22);
            this.ApplyButton.Name = "ApplyButton";
            this.ApplyButton.Size = new System.Drawing.Size(40, 22);
            this.ApplyButton.TabIndex = 42;
            this.ApplyButton.Text = "set";
            this.ApplyButton.UseVisualStyleBackColor = true;
            this.ApplyButton.Click += new System.EventHandler(this.ApplyClick);
            // 
            // ResetButton
            // 
            this.ResetButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ResetButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ResetButton.Location = new System.Drawing.Point(268, 22);
            this.ResetButton.Name = "ResetButton";
            this.ResetButton.Size = new System.Drawing.Size(43, 22);
            this.ResetButton.TabIndex = 41;
            this.ResetButton.Text = "reset";
            this.ResetButton.UseVisualStyleBackColor = true;
            this.ResetButton.Click += new System.EventHandler(this.ResetClick);
            // 
            // IncrPP
            // 
            this.IncrPP.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.IncrPP.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IncrPP.Location = new System.Drawing.Point(138, 51);
            this.IncrPP.Name = "IncrPP";
            this.IncrPP.Size = new System.Drawing.Size(30, 22);
            this.IncrPP.TabIndex = 39;
            this.IncrPP.Text = ">>";
            this.IncrPP.UseVisualStyleBackColor = true;
            this.IncrPP.Click += new System.EventHandler(this.LargePositiveClick);
            // 
            // IncrMM
            // 
            this.IncrMM.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.IncrMM.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IncrMM.Location = new System.Drawing.Point(1, 51);
            this.IncrMM.Name = "IncrMM";
            this.IncrMM.Size = new System.Drawing.Size(30, 22);
            this.IncrMM.TabIndex = 38;
            this.IncrMM.Text = "<<";
            this.IncrMM.UseVisualStyleBackColor = true;
            this.IncrMM.Click += new System.EventHandler(this.LargeNegativeClick);
            // 
            // ContinuousCheck
            // 
            this.ContinuousCheck.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ContinuousCheck.AutoSize = true;
            this.ContinuousCheck.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ContinuousCheck.Location = new System.Drawing.Point(179, 55);
            this.ContinuousCheck.Name = "ContinuousCheck";
            this.ContinuousCheck.Size = new System.Drawing.Size(50, 18);
            this.ContinuousCheck.TabIndex = 36;
            this.ContinuousCheck.Text = "cont.";
            this.ContinuousCheck.UseVisualStyleBackColor = true;
            this.ContinuousCheck.Click += new System.EventHandler(this.ApplyContinousClick);
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(92, 28);
            this.label2.MaximumSize = new System.Drawing.Size(22, 13);
            this.label2.MinimumSize = new System.Drawing.Size(22, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(22, 13);
            this.label2.TabIndex = 35;
            this.label2.Text = "ref:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(2, 28);
            this.label1.MaximumSize = new System.Drawing.Size(25, 13);
            this.label1.MinimumSize = new System.Drawing.Size(25, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(25, 13);
            this.label1.TabIndex = 34;
            this.label1.Text = "rbv:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LastLabel
            // 
            this.LastLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LastLabel.AutoSize = true;
            this.LastLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LastLabel.Location = new System.Drawing.Point(120, 28);
            this.LastLabel.MinimumSize = new System.Drawing.Size(46, 14);
            this.LastLabel.Name = "LastLabel";
            this.LastLabel.Size = new System.Drawing.Size(46, 14);
            this.LastLabel.TabIndex = 33;
            this.LastLabel.Text = "000.000";
            this.LastLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ReadbackLabel
            // 
            this.ReadbackLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ReadbackLabel.AutoSize = true;
            this.ReadbackLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ReadbackLabel.Location = new System.Drawing.Point(32, 28);
            this.ReadbackLabel.MinimumSize = new System.Drawing.Size(46, 14);
            this.ReadbackLabel.Name = "ReadbackLabel";
            this.ReadbackLabel.Size = new System.Drawing.Size(46, 14);
            this.ReadbackLabel.TabIndex = 32;
            this.ReadbackLabel.Text = "000.000";
            this.ReadbackLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DescLabel
            // 
            this.DescLabel.AutoSize = true;
            this.DescLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DescLabel.Location = new System.Drawing.Point(3, 6);
            this.DescLabel.Name = "DescLabel";
            this.DescLabel.Size = new System.Drawing.Size(70, 14);
            this.DescLabel.TabIndex = 31;
            this.DescLabel.Text = "description";
            // 
            // MidLabel
            // 
            this.MidLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.MidLabel.AutoSize = true;
            this.MidLabel.BackColor = System.Drawing.SystemColors.Control;
            this.MidLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MidLabel.Location = new System.Drawing.Point(151, 96);
            this.MidLabel.Name = "MidLabel";
            this.MidLabel.Size = new System.Drawing.Size(13, 14);
            this.MidLabel.TabIndex = 30;
            this.MidLabel.Text = "5";
            // 
            // MaxLabel
            // 
            this.MaxLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.MaxLabel.AutoSize = true;
            this.MaxLabel.BackColor = System.Drawing.SystemColors.Control;
            this.MaxLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaxLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.MaxLabel.Location = new System.Drawing.Point(279, 96);
            this.MaxLabel.Name = "MaxLabel";
            this.MaxLabel.Size = new System.Drawing.Size(31, 14);
            this.MaxLabel.TabIndex = 29;
            this.MaxLabel.Text = "1000";
            // 
            // MinLabel
            // 
            this.MinLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.MinLabel.AutoSize = true;
            this.MinLabel.BackColor = System.Drawing.SystemColors.Control;
            this.MinLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.MinLabel.Location = new System.Drawing.Point(9, 96);
            this.MinLabel.Name = "MinLabel";
            this.MinLabel.Size = new System.Drawing.Size(13, 14);
            this.MinLabel.TabIndex = 28;
            this.MinLabel.Text = "0";
            // 
            // IncrM
            // 
            this.IncrM.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.IncrM.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IncrM.Location = new System.Drawing.Point(33, 51);
            this.IncrM.Name = "IncrM";
            this.IncrM.Size = new System.Drawing.Size(18, 22);
            this.IncrM.TabIndex = 27;
            this.IncrM.Text = "<";
            this.IncrM.UseVisualStyleBackColor = true;
            this.IncrM.Click += new System.EventHandler(this.SmallNegativeClick);
            // 
            // IncrP
            // 
            this.IncrP.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.IncrP.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.IncrP.Location = new System.Drawing.Point(118, 51);
            this.IncrP.Name = "IncrP";
            this.IncrP.Size = new System.Drawing.Size(18, 22);
            this.IncrP.TabIndex = 26;
            this.IncrP.Text = ">";
            this.IncrP.UseVisualStyleBackColor = true;
            this.IncrP.Click += new System.EventHandler(this.SmallPositiveClick);
            // 
            // Slider
            // 
            this.Slider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.Slider.Location = new System.Drawing.Point(1, 76);
            this.Slider.Maximum = 1000000;
            this.Slider.Name = "Slider";
            this.Slider.Size = new System.Drawing.Size(310, 45);
            this.Slider.TabIndex = 25;
            this.Slider.TickFrequency = 100000;
            this.Slider.ValueChanged += new System.EventHandler(this.SliderValueChanged);
            this.Slider.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SliderMouseDown);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panel1.Location = new System.Drawing.Point(1, 100);
            this.panel1.Name = "panel1";
            this.panel1.setMaxValue = 1000D;
            this.panel1.setMinValue = 0D;
            this.panel1.setRbvValue = 0D;
            this.panel1.setRefValue = 0D;
            this.panel1.showRbv = false;
            this.panel1.showRef = false;
            this.panel1.Size = new System.Drawing.Size(310, 12);
            this.panel1.TabIndex = 47;
            // 
            // FensavanSlider
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.LockCheck);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.Label);
            this.Controls.Add(this.SaveReferenceButton);
            this.Controls.Add(this.ApplyButton);
            this.Controls.Add(this.ResetButton);
            this.Controls.Add(this.IncrPP);
            this.Controls.Add(this.IncrMM);
            this.Controls.Add(this.ContinuousCheck);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.LastLabel);
            this.Controls.Add(this.ReadbackLabel);
            this.Controls.Add(this.DescLabel);
            this.Controls.Add(this.MidLabel);
            this.Controls.Add(this.MaxLabel);
            this.Controls.Add(this.MinLabel);
            this.Controls.Add(this.IncrM);
            this.Controls.Add(this.IncrP);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.Slider);
            this.MinimumSize = new System.Drawing.Size(315, 115);
            this.Name = "FensavanSlider";
            this.Size = new System.Drawing.Size(315, 115);
            this.SizeChanged += new System.EventHandler(this.SliderResized);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SliderMouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.Slider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


    }
}
