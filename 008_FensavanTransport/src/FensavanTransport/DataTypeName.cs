/*
 * Describes a data type by its assembly name, its canonical name and an array flag; the
 * constructors set both names, and validating setters can replace them later.
 */
using System;

namespace FensavanTransport
{
    public class DataTypeName
    {
        private String assemblyName; // for .Net objects
        private String canonicalName; // for .Net objects
        /// <summary>
        /// Public and writable, so the flag can change after construction without any check.
        /// </summary>
        public Boolean isArrayType;
        
        public DataTypeName(String assemblyName, String canonicalName)
        {
            this.assemblyName = assemblyName;
            this.canonicalName = canonicalName;
            // The two-argument form assumes an array type, so callers naming a scalar type must
            // use the three-argument constructor.
            isArrayType = true;
        }
        
        public DataTypeName(String assemblyName, String canonicalName, Boolean isArrayType)
        {
            this.assemblyName = assemblyName;
            this.canonicalName = canonicalName;
            this.isArrayType = isArrayType;
        }
        
        public Boolean GetIsArrayType()
        {
            return isArrayType;
        }

        public String GetAssemblyName()
        {
            return assemblyName;
        }
        
        public void SetAssemblyName(String value)
        {
            // Setters reject null or empty names, but the constructors store whatever they
            // receive, null included.
            if (value == null || value.Length == 0)
                throw new Exception("Not a valid assembly name!");
            assemblyName = value;
        }
        
        public String GetCanonicalName()
        {
            return canonicalName;
        }
        
        public void SetCanonicalName(String value)
        {
            if (value == null || value.Length == 0)
                throw new Exception("Not a valid name!");
            canonicalName = value;
        }
    }
}
