using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Fensavan
{

    /// <summary>
    /// This modal editor holds a copy of the register. Changes are only sent to the host when Set
    /// is pressed.
    /// </summary>
    [ToolboxItem(false)]
    public class InputDialog : System.Windows.Forms.Form
    {
        private long rValue = 0;
        private FensavanBitRegister inputReg;
        private FensavanBitRegister mainReg;

        private CheckBox lockCheck = new CheckBox();
        private Button setBtn = new Button();
        private Button cancelBtn = new Button();
        
        /// <summary>
        /// Constructor of the input dialog window 
        /// </summary>
        /// <param name="reg">the bit register control form</param>
        public InputDialog(FensavanBitRegister reg)
        {
            mainReg = reg;
            rValue = mainReg.RegisterValue;
            // The value is copied after InitializeComponent, because inputReg is only created
            // there.
            InitializeComponent();
            inputReg.RegisterValue = rValue;
        }

        /// <summary>
        /// Build the edit dialog
        /// </summary>
        void InitializeComponent()
        {
            Text = "Bit input";
            ControlBox = false;
            MaximizeBox = false;
            MinimizeBox = false;
            this.CancelButton = cancelBtn;

            inputReg = new FensavanBitRegister();
            inputReg.Location = new Point(5,5);
            inputReg.DisplayedFirstBit = mainReg.DisplayedFirstBit;
            inputReg.DisplayedLength = mainReg.DisplayedLength;
            inputReg.DescriptionList = mainReg.DescriptionList;
            inputReg.ShowBitDescription = true;
            inputReg.setBitEditMode(true);

            
            lockCheck.Location = new Point(5, inputReg.Height + 10);
            lockCheck.Text = "lock access";
            lockCheck.Size = new System.Drawing.Size(100, 20);
            lockCheck.MouseClick += new MouseEventHandler(ApplyLockClick);
            

            setBtn.DialogResult = DialogResult.OK;
            setBtn.Location = new Point(5, lockCheck.Location.Y + 30);
            setBtn.Size = new System.Drawing.Size(100, 20);
            setBtn.Text = "Set";
            setBtn.Click += new EventHandler(ApplySetClick);

            cancelBtn.DialogResult = DialogResult.Cancel;
            cancelBtn.Location = new Point(5, setBtn.Location.Y + 25);
            cancelBtn.Size = new System.Drawing.Size(100, 20);
            cancelBtn.Text = "Cancel";
            cancelBtn.Click += new EventHandler(ApplyCancelClick);

            Controls.Add(inputReg);
            Controls.Add(lockCheck);
            Controls.Add(setBtn);
            Controls.Add(cancelBtn);

			this.Size = new System.Drawing.Size (120,cancelBtn.Location.Y + 70);
        }

        /// <summary>
        /// Handle the applying of the bit register's value
        /// </summary>
        /// <param name="sender">the initiating widget</param>
        /// <param name="e">event args</param>
        private void ApplySetClick(object sender, EventArgs e)
        {
            // Only the displayed bit range is sent. Bits outside
            // DisplayedFirstBit..DisplayedLength come back as 0.
            mainReg.ApplySendValue(sender, inputReg.GetRegisterValue());
            Dispose();
        }

        /// <summary>
        /// Handle the canceling of the bit register's value setting
        /// </summary>
        /// <param name="sender">the initiating widget</param>
        /// <param name="e">event args</param>
        private void ApplyCancelClick(object sender, EventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// Handle the lock checkbox event
        /// </summary>
        /// <param name="sender">the initiating widget</param>
        /// <param name="e">event args</param>
        private void ApplyLockClick(object sender, EventArgs e)
        {
            // The lock is applied to the main register, not the copy shown in the dialog.
            mainReg.ApplyLockClick(sender);
        }
    }
}
