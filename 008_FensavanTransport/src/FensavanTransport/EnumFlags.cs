/*
 * Defines named integer values; most lanroniaFlags members are sums of a few bit groups, so larger
 * values contain smaller ones.
 */
namespace FensavanTransport
{
    public enum simFlags
    {
        NONE                = 0
    }

    public enum lanroniaFlags
    {


        NONE                = 0,

        WRITE               = 2,
        /// <summary>
        /// 129 is 128 plus 1; WRITE_EXCLUSIVE is 128 plus WRITE.
        /// </summary>
        READ_EXCLUSIVE      = 129,
        WRITE_EXCLUSIVE     = 130,

        SINGLE_UPDATE       = 65536,
        DATACHANGE_UPDATE   = 131072,
        TIMER_UPDATE        = 196608,
        EVENT_UPDATE        = 393216,

        /// <summary>
        /// Each network value is 33554432 plus an update value, e.g. 33554432 + 131072.
        /// </summary>
        DATACHANGE_NETWORK  = 33685504,
        TIMER_NETWORK       = 33751040,
        EVENT_NETWORK       = 33947648,

        SINGLE_CONNECT      = 536936448,

        /// <summary>
        /// SINGLE_CONNECT plus WRITE (2).
        /// </summary>
        WRITE_CONNECT       = 536936450,
        WRITE_CONNECT_EXLUSIVE = 536936578,

        DATACHANGE_CONNECT  = 537001984,
        TIMER_CONNECT       = 537067520,
        EVENT_CONNECT       = 537264128,


    }
}
