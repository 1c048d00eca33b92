/*
 * Declares a class with only an empty public constructor and no other members.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FensavanTransport;

namespace Fensavan
{
    public class AddressEditor
    {
        public AddressEditor()
        {

        }
    }
}
