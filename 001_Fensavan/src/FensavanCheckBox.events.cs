/*
 * Handles a click on the inner check box: with the dialog enabled it asks for confirmation, then
 * writes the new state through applyCheckState, and it undoes the visual toggle if the user
 * declines or the write returns nonzero. isChangingState stays true in the meantime, so
 * defaultUpdate does not overwrite Checked.
 */
using System;
using System.Windows.Forms;
using Fensavan;

namespace Fensavan{
	partial class FensavanCheckBox{

		private bool rbCheckedState = false;
		private bool isChangingState = false;

		private void checkBox_Click(object sender, EventArgs e)	{
			isChangingState = true;
			bool objChkState = checkBox.Checked;
			
			if (showCheckedDialog){
				if (objChkState == rbCheckedState){
					isChangingState = false;
					return;
				}
				int consumerChkState = (rbCheckedState)?0:1;
				if (MessageBox.Show(((deviceText.Length == 0)?this.LinkDevice : deviceText) + " is currently " + checkStateText[consumerChkState] +
					"\nWould you like to set it to " + checkStateText[(consumerChkState + 1) % 2] + "?", "Mass spectromter status", MessageBoxButtons.YesNoCancel) != DialogResult.Yes){
					checkBox.Checked = !objChkState;
					isChangingState = false;
					return;
				}
			}
			int opStatus = this.applyCheckState(sender, objChkState);
			if (opStatus != 0) checkBox.Checked = !objChkState;
			isChangingState = false;
		}

	}//FensavanCheckBox()
}//namespace
