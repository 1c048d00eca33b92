using System;
using System.Drawing;
using System.Reflection;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Fensavan
{
    /// <summary>
    /// FensavanForm is a form that hosts Fensavan components. It provides resizing 
    /// capability for all the visual components in its control. The resize option is controlled 
    /// by the RescaleComponentsOnResize flag. FensavanForm is usually placed as the top level Form of a form based 
    /// application.
    /// </summary>
    [ToolboxItem(false)]
    public class FensavanForm : Form
    {
        private bool grad = false;
        private bool disableLinks = false;
        private FormWindowState wstate;
        int startHeight;
        int startwidth;
        private bool resizeAndRescale=false;
        private IContainer components;
        private int cAngle = 45;
        private Color lColor = Color.LightBlue;
        private Color rColor = Color.LightGray;
        private int gExtent = 100;
        private Color bkgColor=Color.Empty;
        private Dictionary<Control,ScaleableControl> controls=new Dictionary<Control,ScaleableControl>();
        private string env = "";
        private bool isDesignMode = (LicenseManager.UsageMode == LicenseUsageMode.Designtime);
                
        public FensavanForm()
        {
            this.InitializeComponent();

            // With ResizeRedraw set, the whole form is repainted on every resize, so the gradient
            // is redrawn to fit the new size.
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // This is a provisional baseline taken at the designer size. It is replaced when the
            // form is shown.
            startHeight = this.Height;
            startwidth= this.Width;
            
        }
        
        private void addControl(Control c, int zorder)
        {
            // The status bar is never added to the rescale set, so it keeps its own size when the
            // form is resized.
            if (c is FensavanStatusBar)
                return;
            // A control that has already been added keeps its first z-order entry, and any
            // duplicate ControlAdded events are ignored.
            if (!controls.ContainsKey(c))
                controls.Add(c, new ScaleableControl(c,zorder));
        }

        void FensavanForm_Paint(object sender, PaintEventArgs e)
        {
            if (grad)
                FensavanUtils.ApplyColorGradient(this, e.Graphics, lColor, rColor, cAngle, gExtent);
        }

        private void SetColorGradient(bool value)
        {
            if (grad == value) return;
            grad = value;
            if (grad)
            {
                // The current BackColor is saved when the gradient is turned on, so it can be put
                // back when the gradient is turned off.
                bkgColor = this.BackColor;
            }
            else
            {
                // If the gradient was never turned on, bkgColor is still Empty, and in that case
                // BackColor is left unchanged.
                if (bkgColor != Color.Empty) this.BackColor = bkgColor;
            }
            Refresh();
        }
        private bool GetColorGradient()
        {
            return grad;
        }
        private void SetColorGradientAngle(int value)
        {
            if (cAngle == value) return;
            cAngle = value;
            Refresh();
        }

        private int GetColorGradientAngle()
        {
            return cAngle;
        }
        private void SetGradientStartColor(Color value)
        {
            if (lColor == value) return;
            lColor = value;
            Refresh();
        }

        private Color GetGradientStartColor()
        {
            return lColor;
        }

        private void SetGradientEndColor(Color value)
        {
            if (rColor == value) return;
            rColor = value;
            if (grad)
            {
                // The original BackColor is saved only once, before the end colour first
                // overwrites it. This way a later call does not save a gradient colour as if it
                // were the original.
                if (bkgColor == Color.Empty) bkgColor = this.BackColor;
                // While the gradient is on, BackColor follows the end colour, so anything the
                // gradient does not paint matches that colour.
                this.BackColor = value;
            }
            Refresh();
        }
        
        private Color GetGradientEndColor()
        {
            return rColor;
        }

        private int GetColorGradientExtent()
        {
            return gExtent;
        }

        private void SetColorGradientExtent(int value)
        {
            if (gExtent == value) return;
            gExtent = value;
            Refresh();
        }

        /// <summary>
        /// returns/sets the value of the color gradient flag (Default:false).
        /// </summary>
        [Category("Fensavan.Display"),
        Description("If true the color gradient is active"),
        DefaultValue(false)]
        public bool ColorGradient
        {
            get
            {
                return GetColorGradient();
            }
            set
            {
                SetColorGradient(value);
            }
        }

        /// <summary>
        /// returns/sets the value of the color gradient angle in degrees (Default: 45).
        /// </summary>
        [Category("Fensavan.Display"),
         Description("Color gradient angle in degrees"),
         DefaultValue(45)]
        public int ColorGradientAngle
        {
            get
            {
                return GetColorGradientAngle();
            }
            set
            {
                SetColorGradientAngle(value);
            }
        }

        /// <summary>
        /// returns/sets the Color for color gradient start (Default: LightBlue)
        /// </summary>
        [Category("Fensavan.Display"),
        Description("Color gradient start color")]
        public Color ColorGradientStartColor
        {
            get
            {
                return GetGradientStartColor();
            }
            set
            {
                SetGradientStartColor(value);
            }
        }

        /// <summary>
        /// returns/sets the Color for color gradient end color (Default: LightGray)
        /// </summary>
        [Category("Fensavan.Display"),
        Description("Color gradient end color")]
        public Color ColorGradientEndColor
        {
            get
            {
                return GetGradientEndColor();
            }
            set
            {
                SetGradientEndColor(value);
            }
        }
        /// <summary>
        /// returns/sets the value (in Pixels) for the extent (length) of color gradient (Default 100).
        /// </summary>
        [Category("Fensavan.Display"),
        Description("Color gradient extent (applies when gradient is horizontal or vertical)"),
        DefaultValue(100)]
        public int ColorGradientExtent
        {
            get
            {
                return GetColorGradientExtent();
            }
            set
            {
                SetColorGradientExtent(value);
            }
        }
        /// <summary>
        /// Returns/Sets a flag that allows components to be rescaled when the form is resized. (Default: false)
        /// </summary>
        /// <remarks>
        /// If the value of RescaleComponentsOnResize is true the control will attempt to rescale all of its 
        /// components whenever the Form is resized. This is independent of the Anchor values of the components.
        /// Components are scaled in the order given by the ScaleableControlComparer. The scaling algorithm 
        /// will rescale the components relative to the size of the form at the time it was first shown. 
        /// </remarks> 
        [Category("Fensavan.Display"),
        Description("If 'true' will handle a Resize Event by resizing all top level components (independent of anchors)"),
        DefaultValue(false)]
        public bool RescaleComponentsOnResize
        {
            get
            {
                return resizeAndRescale;
            }
            set
            {
                setResizeAndRescale(value);
            }
        }

        /// <summary>
        /// returns/sets a flag that dictates whether or not the form should disable the FensavanLinks on a minimize operation.
        /// </summary>
        /// <remarks>The default value of the DisableFensavanLinks flag is false.</remarks> 
        [Category("Fensavan.Transport"),
        Description("If true and the form is minimized the Acoplinks will disconnected"),
        DefaultValue(false)]
        public bool DisableFensavanLinks
        {
            get
            {
                return disableLinks;
            }
            set
            {
                SetDisableLinks(value);
            }
        }

        /// <summary>
        /// returns/sets a semicolon delimited list of key=value pairs written in the form "variable=value;..."
        /// </summary>
        [Category("Fensavan.Transport"),
        Description("list of application specific environment variables 'env=value' separated by ';'")]
        public string EnvironmentVariables
        {
            get
            {
                return env;
            }
            set
            {
                SetEnv(value);
            }
        }

        private void SetDisableLinks(bool value)
        {
            if (disableLinks == value) return;
            disableLinks = value;
        }

        private void FensavanForm_Resize(object sender, EventArgs e)
        {
            if (disableLinks)
            {
                // Resize fires repeatedly while dragging, so links are only detached or attached
                // when the window state actually changes, not on every size step.
                if (WindowState == wstate) return;
                // The first state change after construction always passes this check, because
                // wstate starts at its default value rather than the form's real state.
                wstate = WindowState; 
                FensavanUserComponent[] clist = FensavanUtils.GetAcops(this);

                if (wstate == FormWindowState.Minimized) // form minimized... stop threads
                {
                    if ((clist != null) && (clist.Length > 0))
                    {
                        foreach (FensavanUserComponent a in clist)
                            if (a.CloseLinkOnMinimized) a.DetachAllLinks();
                    }
                }
                else
                {
                    if ((clist != null) && (clist.Length > 0)) // restart threads
                    {
                        foreach (FensavanUserComponent a in clist)
                            if (a.CloseLinkOnMinimized) a.AttachAllLinks();
                    }
                }
            }
            // Maximize and restore do not raise ResizeBegin or ResizeEnd, so the rescale is run
            // directly for those states. Minimized is skipped so controls are never scaled toward
            // a tiny size.
            if ((WindowState == FormWindowState.Maximized) || (WindowState == FormWindowState.Normal))
                FensavanForm_ResizeEnd(sender, e);
        }

        private void SetEnv(string value)
        {
            // A null value is ignored and the previous list is kept. Empty segments, such as those
            // produced by ";;", are skipped.
            if (value == null) return;
            env = value;
            string[] pairs = env.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            string variable;
            string val;
            int index;
            foreach (string s in pairs)
            {
                // A pair is split only at the first '=', so "A=b=c" sets A to "b=c". A segment
                // with no '=' is ignored. Variables are set for the process only and are never
                // removed when the list changes.
                if ((index = s.IndexOf("=")) >= 0)
                {
                    variable = s.Substring(0, index);
                    val = s.Substring(index + 1);
                    Environment.SetEnvironmentVariable(variable, val);
                }
            }
        }

        private void FensavanForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The form disposes itself as soon as it is closed.
            Dispose();
        }

        private void setResizeAndRescale(bool value)
        {
            resizeAndRescale = value;
            // recompute anchors for all components taking into account resize properties
            foreach (ScaleableControl c in controls.Values)
            {
                // Toggling the flag rebuilds the scaleable child lists of every panel that has
                // been recorded, so that nested controls are also taken into account.
                if (c.IsPanel()) FensavanUtils.AddScaleableControlsToPanel(c.GetControl());
            }
        }

        /// <summary>
        /// IsSuspended checks to see if a Control.Layout event is suspended.
        /// This identifies whether or not optimize performance settings are being executed
        /// and prevents Anchors from being temporarily shifted during form resize actions.
        /// </summary>
        /// <returns>true if the Layout event is suspended</returns>
        /// <remarks> The complete Control class has not been implemented for the mono framework.
        /// If running from the mono Framework, this method is not used. Optimization is not executed
        /// in the program and a default value of false is returned.
        /// </remarks>
        protected bool IsSuspended()
        {
            // On Mono the reflected member is not relied on, so layout is always reported as not
            // suspended.
            if (FensavanUserComponent.IsRunningOnMono())
            {
                return false;
            }
                    
            // This reads the non-public Control.IsLayoutSuspended through reflection. If that
            // member were absent, GetProperty would return null and this line would throw.
            return (bool) typeof(Control).GetProperty("IsLayoutSuspended", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this, null);
        }

        /// <summary>
        /// FensavanForm_ResizeBegin 
        /// Temporarily suspend layout operation, performance optimization 
        /// </summary>
        private void FensavanForm_ResizeBegin(object sender, EventArgs e)
        {
            // At design time resizing must not suspend layout or rescale the form, because a
            // designer is editing it.
            if (isDesignMode) return;
            SuspendLayout();
        }
        /// <summary>
        /// FensavanForm_ResizeEnd
        /// Upon completion of the resize operation, rescale all ScaleableControls
        /// (if RescaleComponentsOnResize is set) and resume the layout.
        /// </summary>
        private void FensavanForm_ResizeEnd(object sender, EventArgs e)
        {
            if (isDesignMode) return;
            if (resizeAndRescale)
            {
                ScaleableControlComparer comparer = new ScaleableControlComparer();
                // Scale factors are relative to the size captured when the form was first shown,
                // so sx = 1.5 when a form shown at 400 px wide is now 600 px wide. A zero start
                // height or width would give Infinity or NaN here.
                float sy = ((float)Height) / startHeight;
                float sx = ((float)Width) / startwidth ;
                
                
                ScaleableControl [] arr = controls.Values.ToArray();
                // Controls are scaled in the order given by ScaleableControlComparer, not in
                // dictionary order.
                Array.Sort(arr, comparer);
                // Callbacks are held off while the controls move, then turned back on, so no
                // callback sees a half-scaled layout.
                FensavanUtils.CallbacksSuspended(true);
                foreach (ScaleableControl c in arr) c.Scale(sx,sy); 
                FensavanUtils.CallbacksSuspended(false);
                
            }
            // Pairs with the SuspendLayout in ResizeBegin. This handler is also called from Resize
            // on maximize or restore, where no matching SuspendLayout was made, and
            // ResumeLayout(false) re-enables layout without forcing an immediate layout pass.
            ResumeLayout(false);
        }

        /// <summary>
        /// FensavanForm_ControlAdded triggers when a new control is added to the parent container.
        /// It adds any new component to the list of ScaleableControls. 
        /// This will update the parent form during subsequent resize operations.
        /// </summary>
        private void FensavanForm_ControlAdded(object sender, ControlEventArgs e)
        {
            Control panel = (sender as Control);
            // The sender is the form itself, so the child index recorded here is the control's
            // position in the form's own Controls collection.
            addControl(e.Control, panel.Controls.GetChildIndex(e.Control));
  
        }

        private void FensavanForm_Shown(object sender, EventArgs e)
        {
            
            // The baseline is captured again once the form is visible, so any size change made by
            // auto-scaling or by the caller after the constructor counts as the reference size.
            startHeight= this.Height;
            startwidth= this.Width;
        }
        public void RescaleComponents(Control panel, bool trueScale)
        {
            // A null panel is ignored, and nothing is scaled.
            if (panel == null) return;
            float sy = ((float)Height) / startHeight;
            float sx = ((float)Width) / startwidth;
            if (trueScale)
            {
                // True scaling uses the smaller of the two factors on both axes to keep the aspect
                // ratio. For sx = 1.5 and sy = 1.2, both become 1.2.
                if (sy > sx) sy = sx;
                else sx=sy;
            }
            FensavanUtils.ScaleControlsOnPanel(panel, sx, sy);
        }
        public void RescaleComponents(Control panel)
        {
            RescaleComponents(panel, false);
        }
        /// <summary>
        /// Release the managed resources we are holding.
        /// </summary>
        protected   override  void Dispose(bool disposing)
        {
            // Managed resources
            try
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch (Exception)
            {
                // Nothing to do.
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(484, 462);
            this.Name = "FensavanForm";
            this.Text = "FensavanForm";
            this.FormClosed += new FormClosedEventHandler(this.FensavanForm_FormClosed);
            this.Shown += new EventHandler(this.FensavanForm_Shown);
            this.ResizeBegin += new EventHandler(this.FensavanForm_ResizeBegin);
            this.ResizeEnd += new EventHandler(this.FensavanForm_ResizeEnd);
            this.ControlAdded += new ControlEventHandler(this.FensavanForm_ControlAdded);
            this.Paint += new PaintEventHandler(this.FensavanForm_Paint);
            this.Resize += new EventHandler(this.FensavanForm_Resize);
            this.ResumeLayout(false);
        }

    }
}
