/*
 * Keeps the check box in step with its link and writes user changes back. defaultUpdate, which the
 * constructor registers as the default updater, shows an error status in red; otherwise it turns
 * the readback into rbCheckedState and caches the integer in bitValue. applyCheckState builds the
 * outgoing value, and in bit mode it starts from that cached bitValue, so a bit write builds on
 * the last readback. initTransportInfo fetches display settings lazily.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using FensavanTransport;
using Fensavan;

namespace Fensavan{
	partial class FensavanCheckBox{

		private void defaultUpdate(FensavanControl.FensavanLink lnk){
			if(!getAutoUpdate()) return;

			int status = lnk.GetStatus();
			if (status != 0){//error status
				// The tooltip is rewritten only when the status code changes, but the red colour
				// is applied on every error update.
				applyErrorStatus(lnk.GetStatusString(), status != lastLinkStatus);
				hasLnkError = true;
			}
			else{//no error status
				if (status != lastLinkStatus){
					applyToolTipText(null);
					checkBox.ForeColor = Color.Black;
				}
				// On leaving an error, the colour saved by applyErrorStatus replaces the black set
				// just above.
				if (hasLnkError){
					checkBox.ForeColor = tmpColor;
					hasLnkError = false;
				}

				double ctrVal = getValueAsDouble(lnk);
				if (lnk.GetDisplayId() < 0 && !displaySettingsAcquired){
					initTransportInfo();
				}
				// If SelectedValue equals DeSelectedValue, a matching readback ends up unchecked
				// because the second test runs last.
				if (selectedBit == -1){
					if (ctrVal == selectedVal) rbCheckedState = true;
					if (ctrVal == deSelectedVal) rbCheckedState = false;
				}
				else{
					bitValue = (int)ctrVal;
					// Example: ToggleBit 2 gives mask 4, so a readback of 6 shows checked and a
					// readback of 3 unchecked.
					if ((bitValue & (long)Math.Pow(2,selectedBit)) > 0 ) 
						rbCheckedState = true;
					else 
						rbCheckedState = false;
				}
				if(!isChangingState)
					checkBox.Checked = rbCheckedState;
			}

			lastLinkStatus = status;

		}//defaultUpdate()

		private void initTransportInfo(){
			if(!IsDesignMode()){
				string[] broadCastIp = null;
				FensavanTransport.DisplaySettings displaySettings = null;
				if(!AutoLinkAttach && !AutoLinkUpdate){ 
					displaySettingsAcquired = true;
					return;
				}
				displaySettings = acquireAndApplyDisplaySettings(this.LinkAddress, this.LinkProperty, ref broadCastIp, false);
				// Leaving displaySettingsAcquired false here lets the next update with a negative
				// display id try again.
				if(displaySettings == null || displaySettings.SettingsStale()) return; 
				displaySettingsAcquired = true;
			}
		}//initTransportInfo()

		private int applyCheckState(object sender, bool selected){
			object obj;
			if (selectedBit == -1){//discrete value switch
				double newVal;
				if (selected)
					newVal = selectedVal;
				else
					newVal = deSelectedVal;

				// When the link reports no value type, the number is treated as a double; the
				// value is passed on in its string form.
				Type valType = getValueType();
				if(valType == null) valType = typeof(double);
				obj = FensavanControl.FensavanLink.GetDataObjectFromString(valType, newVal.ToString());

			}else{//bit toggle
				int newVal;
				if (selected){
					newVal = bitValue | (1 << selectedBit);// set the 'selectedBit'
				}else{
					newVal = bitValue & ~(1 << selectedBit);// clear the 'selectedBit'
				}
				obj = FensavanControl.FensavanLink.GetDataObjectFromString(typeof(int), newVal.ToString());
			}

			FensavanControl.FensavanLink chkLink = FensavanControl.FensavanLink.GetFensavanLink(this.LinkProtocol, this.LinkAddress, this.LinkProperty, null, obj, 0, this);
			return base.applySetting(sender, obj, chkLink);
		}//applyCheckState

		public void applyErrorStatus(string sts, bool applyToTTT){
			// Saves the current colour for the later restore; only the first error in a row saves
			// it.
			if (!hasLnkError) tmpColor = checkBox.ForeColor;
			checkBox.ForeColor = Color.Red;
			if (applyToTTT) applyToolTipText(sts);
		}

		private void setCheckStateText(int index, string value){
			if(index < 0) index = 0;
			if(index > 1) index = 1;
			if(value == null) value = "";
			checkStateText[index] = value;
		}

		private void setDeviceText(string value){
			if(value == null) value = "";
			deviceText = value;
		}
	}//FensavanCheckBox()
}//namespace
