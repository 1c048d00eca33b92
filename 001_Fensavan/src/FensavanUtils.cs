using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FensavanTransport;

namespace Fensavan
{
    /// <summary>
    /// Static helpers of the Fensavan controls: the application's exception, manifest and trip
    /// logs, callback suspension, form scaling and gradients, and the browse and data helpers,
    /// which are answered by FensavanControl.FensavanLink.
    /// </summary>
    public static class FensavanUtils
    {
        private const int MAX_LOG = 1000;
        private static readonly List<Exception> exceptions = new List<Exception>();
        private static readonly List<string> manifest = new List<string>();
        private static readonly List<TripMessage> trips = new List<TripMessage>();
        private static readonly Dictionary<Control, ScaleableControl[]> panels = new Dictionary<Control, ScaleableControl[]>();
        private static volatile bool callbacksSuspended;

        /// <summary>Set while an application shows the trip log; the chart then checks its thresholds.</summary>
        public static bool isMonitoringTrips;

        private static void addBounded<T>(List<T> list, T item)
        {
            lock (list)
            {
                list.Add(item);
                if (list.Count > MAX_LOG) list.RemoveAt(0);
            }
        }

        /// <summary>Records an exception that a control or handler caught instead of throwing.</summary>
        public static void AddExceptionToList(Exception ex)
        {
            if (ex == null) return;
            addBounded(exceptions, ex);
            System.Diagnostics.Trace.WriteLine("Fensavan: " + ex.Message);
        }

        public static Exception[] GetExceptionList()
        {
            lock (exceptions) return exceptions.ToArray();
        }

        /// <summary>Records a step of a component's life, with the time and the component's name.</summary>
        public static void AddToManifest(object component, string message)
        {
            string name = component is Control ? ((Control)component).Name : component == null ? "" : component.GetType().Name;
            addBounded(manifest, DateTime.Now.ToString("HH:mm:ss.fff") + " " + name + ": " + message);
        }

        public static void AddTripMessage(TripMessage message)
        {
            if (message != null) addBounded(trips, message);
        }

        public static TripMessage[] GetTripMessages()
        {
            lock (trips) return trips.ToArray();
        }

        public static bool CallbacksSuspended()
        {
            return callbacksSuspended;
        }

        /// <summary>While suspended, link updates are dropped (e.g. while a form rescales its controls).</summary>
        public static void CallbacksSuspended(bool value)
        {
            callbacksSuspended = value;
        }

        /// <summary>Every Fensavan control on the control, in nested containers too.</summary>
        public static FensavanUserComponent[] GetAcops(Control parent)
        {
            List<FensavanUserComponent> list = new List<FensavanUserComponent>();
            if (parent != null) collectAcops(parent, list);
            return list.ToArray();
        }

        private static void collectAcops(Control parent, List<FensavanUserComponent> list)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is FensavanUserComponent) list.Add((FensavanUserComponent)c);
                else collectAcops(c, list);
            }
        }

        /// <summary>
        /// Paints the form with a linear gradient from left to right colour at the given angle; the
        /// gradient spans extent percent of the form, the rest keeps the right colour.
        /// </summary>
        public static void ApplyColorGradient(Form form, Graphics g, Color left, Color right, int angle, int extent)
        {
            Rectangle r = form.ClientRectangle;
            if (r.Width <= 0 || r.Height <= 0) return;
            int e = Math.Max(1, Math.Min(100, extent));
            Rectangle gr = new Rectangle(r.X, r.Y, Math.Max(1, r.Width * e / 100), Math.Max(1, r.Height * e / 100));
            using (SolidBrush back = new SolidBrush(right))
                g.FillRectangle(back, r);
            using (LinearGradientBrush brush = new LinearGradientBrush(gr, left, right, angle))
            {
                brush.WrapMode = WrapMode.TileFlipXY;
                g.FillRectangle(brush, gr);
            }
        }

        /// <summary>Records the present bounds of the panel's children as the base of later scaling.</summary>
        public static void AddScaleableControlsToPanel(Control panel)
        {
            if (panel == null) return;
            ScaleableControl[] list = new ScaleableControl[panel.Controls.Count];
            for (int i = 0; i < list.Length; i++)
                list[i] = new ScaleableControl(panel.Controls[i], panel.Controls.GetChildIndex(panel.Controls[i]));
            Array.Sort(list, new ScaleableControlComparer());
            lock (panels) panels[panel] = list;
        }

        /// <summary>Scales the panel's children by sx, sy relative to their recorded bounds.</summary>
        public static void ScaleControlsOnPanel(Control panel, float sx, float sy)
        {
            if (panel == null) return;
            ScaleableControl[] list;
            lock (panels)
                if (!panels.TryGetValue(panel, out list)) list = null;
            if (list == null)
            {
                AddScaleableControlsToPanel(panel);
                lock (panels) list = panels[panel];
            }
            foreach (ScaleableControl c in list) c.Scale(sx, sy);
        }

        public static string GetConnectionAddress(string prot, string ctx, string sub, string srv, string dev)
        {
            return FensavanControl.FensavanLink.GetConnectionAddress(prot, ctx, sub, srv, dev);
        }

        /// <summary>Local time of a UTC time given in seconds since 1970.</summary>
        public static DateTime GetLocalTimefromUtc(double utc)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(utc).ToLocalTime();
        }

        #region browse and data helpers

        public static string[] GetProtocolList() { return FensavanControl.FensavanLink.GetProtocolList(); }
        public static string GetDefaultProtocol() { return FensavanControl.FensavanLink.GetDefaultProtocol(); }
        public static string[] GetContextList(string prot) { return FensavanControl.FensavanLink.GetContextList(prot); }
        public static string[] GetSubSystemList(string prot, string ctx) { return FensavanControl.FensavanLink.GetSubSystemList(prot, ctx); }
        public static string[] GetServerList(string prot, string ctx, string sub) { return FensavanControl.FensavanLink.GetServerList(prot, ctx, sub); }
        public static string[] GetDeviceList(string prot, string ctx, string sub, string srv, string prop) { return FensavanControl.FensavanLink.GetDeviceList(prot, ctx, sub, srv, prop); }
        public static string[] GetPropertyList(string prot, string ctx, string sub, string srv, string dev) { return FensavanControl.FensavanLink.GetPropertyList(prot, ctx, sub, srv, dev); }
        public static bool HasPropertyQueryPrecedence(string prot, string ctx, string sub, string srv) { return FensavanControl.FensavanLink.HasPropertyQueryPrecedence(prot, ctx, sub, srv); }
        public static bool HasDeviceQueryPrecedence(string prot, string ctx, string sub, string srv) { return FensavanControl.FensavanLink.HasDeviceQueryPrecedence(prot, ctx, sub, srv); }

        /// <summary>The names of the protocol's connection flags (e.g. READ, WRITE).</summary>
        public static string[] GetConnectionFlags(string prot)
        {
            IDictionary<string, int> flags = FensavanControl.FensavanLink.GetFlagsList(prot);
            return flags == null ? new string[0] : flags.Keys.ToArray();
        }

        public static object GetDataObjectFromStringArray(string prot, Type type, string[] data)
        {
            return FensavanControl.FensavanLink.GetDataObjectFromStringArray(new FensavanControl.FensavanLink(prot), type, data);
        }

        public static string[] GetBrowsingHierarchy(string prot) { return FensavanControl.FensavanLink.GetBrowsingHierarchy(prot); }

        private static readonly Type[] dataTypes = { typeof(short), typeof(int), typeof(long), typeof(ushort), typeof(uint),
            typeof(float), typeof(double), typeof(byte), typeof(string) };

        /// <summary>The name of a data type: its element type's name in capitals, STRUCT.name for a structure.</summary>
        private static string dataTypeName(Type t)
        {
            Type e = t.IsArray ? t.GetElementType() : t;
            if (e.IsValueType && !e.IsPrimitive && !e.IsEnum) return "STRUCT." + e.Name;
            return e.Name.ToUpperInvariant();
        }

        /// <summary>The binding's image, made with its frame buffer size.</summary>
        private const string imageType = "lanronia.DIMAGE, lanronia";

        /// <summary>
        /// The data types that values can be given in (the transport has no list of its own): arrays
        /// of these element types, which the transport converts strings into, STRUCT, a structure
        /// given by its field values and tag, and IMAGE, one image (not an array type).
        /// </summary>
        public static DataTypeName[] GetDataTypeList(string prot)
        {
            return dataTypes.Select(t => new DataTypeName(t.AssemblyQualifiedName, dataTypeName(t), true))
                .Concat(new[] { new DataTypeName(typeof(ValueType).AssemblyQualifiedName, "STRUCT", true), new DataTypeName(imageType, "IMAGE", false) }).ToArray();
        }

        /// <summary>
        /// One entry per overload of the property: its display settings, with the data type of the
        /// data object the transport makes for it and, for a structure, its field names as channels.
        /// </summary>
        public static PropertyInformation[] GetPropertyInformation(string prot, string ctx, string sub, string srv, string dev, string prop)
        {
            string address = GetConnectionAddress(prot, ctx, sub, srv, dev);
            DisplaySettings[] settings = FensavanControl.FensavanLink.GetDisplaySettings(prot, address, prop);
            if (settings == null) return new PropertyInformation[0];
            object data = FensavanControl.FensavanLink.GetOutputDataObject(address, prop);
            return settings.Select(ds =>
            {
                string name = ds.GetDataType() == DisplaySettings.DataType.IMAGE ? "IMAGE" : data == null ? null : dataTypeName(data.GetType());
                string[] channels = null;
                if (data != null && name != null && name.StartsWith("STRUCT."))
                    channels = (data.GetType().IsArray ? data.GetType().GetElementType() : data.GetType()).GetFields().Select(f => f.Name).ToArray();
                return new PropertyInformation(ds, name, name, channels);
            }).ToArray();
        }

        private static readonly Dictionary<string, Alarm.State> alarmStates = new Dictionary<string, Alarm.State>();

        /// <summary>Records the monitoring state of the alarms under an address pattern ('*' matches any rest).</summary>
        public static void SetAlarmsState(string prot, string addressPattern, Alarm.State state)
        {
            lock (alarmStates) alarmStates[(prot + ":" + addressPattern).ToUpperInvariant()] = state;
        }

        /// <summary>The state last set for a pattern that covers the address (any protocol); unmonitored if none.</summary>
        internal static Alarm.State GetAlarmsState(string address)
        {
            lock (alarmStates)
                foreach (var kv in alarmStates)
                {
                    string pattern = kv.Key.Substring(kv.Key.IndexOf(':') + 1);
                    if (string.Equals(pattern, address, StringComparison.OrdinalIgnoreCase)
                        || (pattern.EndsWith("*") && address.StartsWith(pattern.Substring(0, pattern.Length - 1), StringComparison.OrdinalIgnoreCase)))
                        return kv.Value;
                }
            return Alarm.State.unmonitored;
        }

        /// <summary>The host serving an address, and this process's links to it with their status.</summary>
        public static string GetConnectionInformation(string prot, string address)
        {
            string host = FensavanControl.FensavanLink.GetConnectionHostAddress(prot, address, "");
            if (host == null) return null;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("address: " + address + " (" + prot + ")");
            sb.AppendLine("host: " + host);
            FensavanControl.FensavanLink[] links = FensavanControl.FensavanLink.GetFensavanLinkTable();
            foreach (FensavanControl.FensavanLink l in links ?? new FensavanControl.FensavanLink[0])
                if (l.GetAddress() != null && l.GetAddress().StartsWith(address, StringComparison.OrdinalIgnoreCase))
                    sb.AppendLine("link " + l.GetAddress() + "[" + l.GetProperty() + "]: " + (l.IsAttached() ? "attached, " : "") + l.GetStatusString());
            return sb.ToString();
        }

        /// <summary>Sets a property of a control on the control's UI thread.</summary>
        public static void SetComponentValue(object component, string propertyName, object value)
        {
            Control c = component as Control;
            if (c != null && c.InvokeRequired)
            {
                c.BeginInvoke(new Action<object, string, object>(SetComponentValue), component, propertyName, value);
                return;
            }
            PropertyInfo p = component.GetType().GetProperty(propertyName);
            if (p == null) throw new ArgumentException(component.GetType().Name + " has no property " + propertyName);
            p.SetValue(component, value == null || p.PropertyType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, p.PropertyType), null);
        }

        #endregion
    }
}
