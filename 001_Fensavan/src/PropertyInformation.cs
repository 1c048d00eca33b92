using System;
using FensavanTransport;

namespace Fensavan
{
    /// <summary>
    /// What a property offers in one of its overloads: its display settings, the name of its data
    /// type (e.g. SINGLE, STRING, STRUCT.SineInfo, IMAGE), the type it takes as input, and the
    /// names of its channels (a structure's fields).
    /// </summary>
    public class PropertyInformation
    {
        private readonly DisplaySettings settings;
        private readonly string dataTypeName;
        private readonly string inputTypeName;
        private readonly string[] channelNames;

        public PropertyInformation(DisplaySettings settings, string dataTypeName, string inputTypeName, string[] channelNames)
        {
            this.settings = settings;
            this.dataTypeName = dataTypeName;
            this.inputTypeName = inputTypeName;
            this.channelNames = channelNames ?? new string[0];
        }

        public string GetDataTypeName() { return dataTypeName; }
        public string GetInputTypeName() { return inputTypeName; }
        public string[] GetChannelNames() { return channelNames; }
        public int GetArrayType() { return settings.GetArrayType(); }
        public int GetCapacity() { return settings.GetCapacity(); }
        public string GetDescription() { return settings.GetDescription(); }
        public double GetXMinimum() { return settings.GetXMinimum(); }
        public double GetXMaximum() { return settings.GetXMaximum(); }
        public double GetYMinimum() { return settings.GetYMinimum(); }
        public double GetYMaximum() { return settings.GetYMaximum(); }
        public string GetXUnits() { return settings.GetXUnits(); }
        public string GetYUnits() { return settings.GetYUnits(); }
    }
}
