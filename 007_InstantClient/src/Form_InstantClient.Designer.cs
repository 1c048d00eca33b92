using System;
using Fensavan;

namespace Instant_Client
{
    public partial class Form_InstantClient : FensavanForm
    {
        private void contextSelected()
        {
            // Set the context values on the form
            context = Cb_Context.Text = Cb_Context.SelectedItem.ToString();
            Cb_Reload(AddrHierarchy.context, 0, 0);
            focus_out();
        }
        private void Cb_Context_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        private void Cb_Device_TextChanged(object sender, EventArgs e)
        {
            device = Cb_Device.Text;
        }

        // FENSAVAN: function called when a property is selected in the form
        private void Cb_Property_TextChanged(object sender, EventArgs e)
        {
            property = Cb_Property.Text;
        }

        private void Bt_Info_Click(object sender, EventArgs e)
        {
            String path = "/" + Cb_Context.Text + "/" + Cb_Server.Text + "/" + Cb_Device.Text;
            String info = Fensavan.FensavanUtils.GetConnectionInformation(protocol, path);
            if (info == null) info = "<unavailable>";
            Pn_textbox.Visible = true;
            Pn_video.Visible = false;
            Chart.Visible = false;
            TbL_struct.Visible = false;
            Tb_textbox.Text = info;
        }

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
