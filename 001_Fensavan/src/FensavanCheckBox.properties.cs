/*
 * The private setters behind the public properties store values without checks; only
 * setCheckBoxText does more, copying the caption onto the inner check box.
 */
using System.Windows.Forms;
using Fensavan;

namespace Fensavan{
	partial class FensavanCheckBox{

		private void setCheckBoxText(string value){
			cbText = value;
			checkBox.Text = cbText;
		}

		//Web interface accessors
		private void setSelectedValue(double value){
			selectedVal = value;
		}

		private void setDeSelectedValue(double value){
			deSelectedVal = value;
		}

		private void setSelectedBit(int value){
			selectedBit = value;
		}

	}//FensavanCheckBox()
}//namespace
