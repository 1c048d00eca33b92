using System;
using System.Linq;

namespace lanronia
{
    /// <summary>
    /// Browsing: contexts, subsystems and servers from the name server /ENS; devices, properties
    /// and the operating system from the stock properties every server answers.
    /// </summary>
    public static class TQuery
    {
        private static string[] Names(string dev, string prop, params string[] input)
        {
            NAME64[] names = new NAME64[256];
            TDataType dout = new TDataType(names);
            TDataType din = input.Length == 0 ? null : new TDataType(input.Select(s => new NAME64(s)).ToArray());
            if (new TLink(dev, prop, dout, din, 16513).Execute(500) != 0) return null;
            return names.Take((int)dout.GetDataArrayLength()).Select(n => n.GetName()).ToArray();
        }

        public static string[] GetContexts() { return Names("/ENS", "CONTEXTS"); }

        public static string[] GetSubsystems(string context) { return Names("/ENS", "SUBSYSTEMS", context); }

        /// <summary>The servers of a context, of one subsystem when it is not null or empty.</summary>
        public static string[] GetDeviceServers(string context, string subsystem)
        {
            return Names("/ENS", "SERVERS", context, subsystem ?? "");
        }

        public static string[] GetSystemDevices(string context, string server)
        {
            return Names("/" + context + "/" + server + "/#0", "DEVICES");
        }

        /// <summary>The stock properties every server answers.</summary>
        public static string[] GetStockProperties(string context, string server)
        {
            return Names("/" + context + "/" + server + "/#0", "PROPERTIES.STOCK");
        }

        /// <summary>The meta properties (P.DESC, P.FORMAT, P.SIZE, P.ACCESS) of the device's
        /// properties.</summary>
        public static string[] GetMetaProperties(string context, string server, string device)
        {
            return Names("/" + context + "/" + server + "/" + device, "PROPERTIES.META");
        }

        /// <summary>Name, size, format, access (1 read, 2 write), tag and description of each
        /// property of the device; null when the device cannot be asked.</summary>
        public static PrpQueryStruct[] GetDeviceProperties(string context, string server, string device)
        {
            PrpQueryStruct[] prps = new PrpQueryStruct[256];
            TDataType dout = new TDataType(prps);
            if (new TLink("/" + context + "/" + server + "/" + device, "PROPERTIES", dout, null, 16513).Execute(500) != 0) return null;
            Array.Resize(ref prps, (int)dout.GetDataArrayLength());
            return prps;
        }

        public static string GetServerOS(string context, string server)
        {
            char[] os = new char[64];
            if (new TLink("/" + context + "/" + server + "/#0", "SERVEROS", new TDataType(os), null, Access.READ).Execute(500) != 0) return "";
            return new string(os);
        }
    }
}
