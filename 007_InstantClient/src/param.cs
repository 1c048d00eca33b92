/*
 * Holds one set of address and display settings as plain mutable properties with no logic of its
 * own.
 */
namespace Instant_Client
{
    public class param
    {
        /// <summary>
        /// These six address parts share their names with the form's AddrHierarchy members, and
        /// each starts null.
        /// </summary>
        public string protocol { get; set; }
        public string context { get; set; }
        public string subsystem { get; set; }
        public string server { get; set; }
        public string device { get; set; }
        public string property { get; set; }

        /// <summary>
        /// Unset strings and drawmode stay null, while datasize, propsize and prop_num default to
        /// zero; timeout is held as a string.
        /// </summary>
        public string datatype { get; set; }
        public string description { get; set; }
        public string datatype_input { get; set; }
        public string timeout { get; set; }
        public string flags { get; set; }
        public double datasize { get; set; }
        public object drawmode { get; set; }
        public int propsize { get; set; }
        public int prop_num { get; set; }

        /// <summary>
        /// Each flag here defaults to false; colormode is the only string among them and defaults
        /// to null.
        /// </summary>
        public bool autoscale { get; set; }
        public bool logscalse { get; set; }
        public bool suggestdrawmode { get; set; }
        public bool inputpanel { get; set; }
        public bool stockpro_status { get; set; }
        public bool metapro_status { get; set; }
        public bool writeaccess { get; set; }
        public bool showsystemstamp { get; set; }
        public string colormode { get; set; }
        public bool PQP { get; set; }
        public bool DQP { get; set; }
        public bool showdatastamp { get; set; }
        public bool showlinenumber { get; set; }
        public bool alwaysontop { get; set; }
        public bool clone { get; set; }
        public bool keepinput { get; set; }
    }
}
