/*
 * Declares the contract that a Fensavan transport plugin implements: setting connection parameters
 * and a link, attaching or executing, reading results in several typed forms, browsing a
 * context/subsystem/server/device/property hierarchy, and converting strings into data objects.
 * Only signatures are fixed here; behaviour and any required call order belong to each
 * implementation.
 */
using System;

namespace FensavanTransport
{
    public interface FensavanPlugin
    {
        /// <summary>
        /// The output object is paired with an offset and length, while the input object has none;
        /// the last argument is an untyped object.
        /// </summary>
        void SetConnectionParameters(String Address, String Property, Object DataOut, int offset, int length, Object DataIn, int Flags, Object fensavan);
        void SetFensavanLink(FensavanLink fensavanLink);
        int GetFlags();
        /// <summary>
        /// The four-part overload takes the address as its name parts; the parameterless overload
        /// on the next-but-one line takes no arguments.
        /// </summary>
        String GetConnectionAddress(string Context, string Subsystem, string Server, string Device);
        String GetConnectionProtocol();
        String GetConnectionAddress();
        String GetConnectionProperty();
        String GetConnectionHostAddress(String Address, String Property);
        int Attach(int Flags, int interval, Object reference, FensavanLinkCallback cb);
        int Detach();
        int Execute(int Flags, int timeout);
        /// <summary>
        /// Because length is passed by ref, an implementation can change the caller's value.
        /// </summary>
        int GetHistoryPoints(double[][] data, ref int length, double StartTime, double StopTime, int Flags, int timeout);
        /// <summary>
        /// Both arguments are by ref, so an implementation can replace the caller's bitmap and
        /// header references.
        /// </summary>
        int GetImage(ref System.Drawing.Bitmap bt, ref string header);
        int GetTraceData(ref FensavanControl.FensavanTrace tdata);
        int MonitorTrace(bool scheduled, int interval, FensavanLinkCallback cb);
        void StopMonitorTrace();
        int GetLinkStatus();
        String GetLinkStatusString();
        bool HasLinkStatusChanged();
        double GetLinkTimestamp();
        int GetLinkCompletionSize();
        int GetLinkTag();
        int LockAccess(String Address);
        int UnlockAccess(String Address);
        double[] GetXAxis();
        double[] GetYAxis();
        String[] GetDataAsString();
        double[] GetDataAsNumber();
        int[] GetDataAsInteger();
        String[] GetChannelNames();
        Object GetOutputDataObject(String Address, String Property);
        Object GetOutputDataObject(String Address, String Property, Object Reference, int Capacity);
        DisplaySettings GetDisplaySettings(String Address, String Property);
        /// <summary>
        /// Each list call below takes the names of the levels above it; GetDeviceList also takes a
        /// property.
        /// </summary>
        String[] GetContextList();
        String[] GetSubSystemList(String context);
        String[] GetServerList(String context, String subsystem);
        String[] GetDeviceList(String context, String subsystem, String server, String property);
        String[] GetPropertyList(String context, String subsystem, String server, String device);
        bool HasPropertyQueryPrecedence(String context, String subsystem, String server);
        bool HasDeviceQueryPrecedence(String context, String subsystem, String server);
        String[] GetConnectionList(bool activeOnly);
        String[] GetTransportMessages();
        int GetTransportStatus();
        void StartDebuggingSession();
        /// <summary>
        /// The Type argument selects the target type; FillDataObjectFromString takes an existing
        /// object instead of returning one.
        /// </summary>
        Object GetDataObjectFromString(Type type, String data);
        Object GetDataObjectFromStringArray(Type type, String[] data);
        void FillDataObjectFromString(Object src, string data);
        string GetDefaultContext();
        string GetDefaultServer();
        string GetDefaultDevice();
        string GetDefaultProperty();
        System.Collections.Generic.IDictionary<string, int> GetFlagsList();
    }
}
