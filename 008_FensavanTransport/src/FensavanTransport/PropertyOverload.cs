/*
 * Carries a preferred overload number and whether that overload must exist; both are fixed at
 * construction.
 */
using System;

namespace FensavanTransport
{
    public struct PropertyOverload
    {
        private int preferredOverload;
        private bool mustExist;

        public int GetPeferredOverload()
        {
            return preferredOverload;
        }

        public Boolean MustExist()
        {
            return mustExist;
        }

        public PropertyOverload(int value)
        {
            preferredOverload = value;
            // Without the flag the overload is optional; a default struct likewise holds zero and
            // false.
            mustExist = false;
        }

        public PropertyOverload(int value, bool mustExist)
        {
            preferredOverload = value;
            this.mustExist = mustExist;
        }
    }
}
