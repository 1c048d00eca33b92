/*
 * Runs FensavanControl.FensavanLink over the LANRONIA protocol against the same SineServer
 * devices. Static calls take the protocol name first and cover browsing, display settings and
 * parsing strings into data objects; instances come from GetFensavanLink with protocol, address
 * and property and cover Execute, Attach with history, images and errors. Expected values match
 * what the server returns through the lanronia binding, such as the 256-point sine and the 64 by
 * 48 image. Data written here, Numbers on device 2, persists on the server.
 */
using System;
using System.Linq;
using System.Threading;
using FensavanTransport;
using Xunit;
using FensavanLink = FensavanControl.FensavanLink;

namespace Tests
{
    /// <summary>
    /// FensavanControl.FensavanLink as the controls use it, over the transport, the LANRONIA plug-in
    /// and the lanronia stand-in.
    /// </summary>
    public class TransportTests
    {
        /// <summary>
        /// Protocol name passed to every static call and to GetFensavanLink.
        /// </summary>
        const string P = "LANRONIA";
        const string Dev = "/TEST/SineServer/SINEDEV_";

        [Fact]
        public void BrowsesProtocolsContextsServersDevicesAndProperties()
        {
            Assert.Contains(P, FensavanLink.GetProtocolList());
            Assert.Contains("TEST", FensavanLink.GetContextList(P));
            Assert.Contains("TST", FensavanLink.GetSubSystemList(P, "TEST"));
            Assert.Equal(new[] { "SineServer" }, FensavanLink.GetServerList(P, "TEST", "TST"));
            Assert.Equal(new[] { "SINEDEV_0", "SINEDEV_1", "SINEDEV_2", "SINEDEV_3" }, FensavanLink.GetDeviceList(P, "TEST", "TST", "SineServer", "Sine"));
            // The alarm subsystem ALM lists ALL and then SYS:SINE first; only these two are
            // compared.
            Assert.Equal(new[] { "ALL", "SYS:SINE" }, FensavanLink.GetDeviceList(P, "TEST", "ALM", "CAS", "SERVERS").Take(2));
            Assert.Contains("Amplitude", FensavanLink.GetPropertyList(P, "TEST", "TST", "SineServer", "SINEDEV_1"));
            // The STOCK and META subsystems expose more properties, such as DEVICES and
            // Amplitude.DESC.
            Assert.Contains("DEVICES", FensavanLink.GetPropertyList(P, "TEST", "STOCK", "SineServer", "SINEDEV_1"));
            Assert.Contains("Amplitude.DESC", FensavanLink.GetPropertyList(P, "TEST", "META", "SineServer", "SINEDEV_1"));
            // SineServer is browsed property first, not device first.
            Assert.True(FensavanLink.HasPropertyQueryPrecedence(P, "TEST", "TST", "SineServer"));
            Assert.False(FensavanLink.HasDeviceQueryPrecedence(P, "TEST", "TST", "SineServer"));
            Assert.Equal("Server", FensavanLink.GetBrowsingHierarchy("$DEFAULT")[2]);
            Assert.True(FensavanLink.GetAddrBrowsing());
            // The subsystem TST is not part of the address: context, server and device give
            // "/TEST/SineServer/SINEDEV_1".
            Assert.Equal(Dev + "1", FensavanLink.GetConnectionAddress(P, "TEST", "TST", "SineServer", "SINEDEV_1"));
        }

        [Fact]
        public void ExecuteWritesAndReadsBack()
        {
            FensavanLink lnk = FensavanLink.GetFensavanLink(P, Dev + "2", "Numbers", null);
            // "5 -6 7" is split on spaces into an int data object.
            object din = FensavanLink.GetDataObjectFromString(typeof(int), "5 -6 7");
            Assert.Equal(FensavanLink.LINK_OK, lnk.Execute(null, din, (int)lanroniaFlags.WRITE, 1000));
            int[] dout = new int[16];
            // Elements past the three written values read 0, which Take(4) checks.
            Assert.Equal(0, lnk.Execute(dout, null, 0, 1000));
            Assert.Equal(new[] { 5, -6, 7, 0 }, dout.Take(4));
            // The first string joins the whole array with ";", so it starts "5;-6;7;0".
            Assert.StartsWith("5;-6;7;0", lnk.GetOutputDataAsString(";")[0]);
            Assert.Equal(-6, lnk.GetOutputDataAsInteger()[1]);
            Assert.Equal("success", lnk.GetStatusString());
            // Seconds since 1970, the same scale as the link timestamp, which must fall within
            // five seconds back and one ahead.
            double now = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            Assert.InRange(lnk.GetTimeStamp(), now - 5, now + 1);
        }

        [Fact]
        public void AttachCallsBackAtTheIntervalUntilDetach()
        {
            int calls = 0;
            FensavanLink lnk = FensavanLink.GetFensavanLink(P, Dev + "0", "Sine", null);
            lnk.fensavanUpdated += (s, l) => Interlocked.Increment(ref calls);
            // Builds a buffer suited to the property, a float array for Sine.
            object dout = FensavanLink.GetOutputDataObject(Dev + "0", "Sine");
            Assert.IsType<float[]>(dout);
            Assert.True(lnk.Attach(dout, null, 0, 50, null) >= 0);
            Thread.Sleep(520);
            lnk.Detach();
            int n = calls;
            Assert.InRange(n, 6, 12);
            Assert.Equal(256, lnk.GetOutputDataAsDouble().Length);
            double now = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            // len enters as the capacity of 50 per array and returns the number of points found.
            double[][] tp = { new double[50], new double[50] };
            int len = 50;
            Assert.Equal(0, lnk.GetHistoryPoints(tp, ref len, now - 10, now + 1, 0, 1000));
            // One history point per update: the point count equals the callback count.
            Assert.Equal(n, len);
            Thread.Sleep(200);
            // No callbacks after Detach.
            Assert.Equal(n, calls);
        }

        [Fact]
        public void DisplaySettingsOfSineAndImage()
        {
            DisplaySettings ds = FensavanLink.GetDisplaySettings(P, Dev + "0", "Sine")[0];
            // Capacity and X maximum both equal the 256 points of the sine.
            Assert.Equal(256, ds.GetCapacity());
            Assert.Equal(256, ds.GetXMaximum());
            Assert.Equal(DisplaySettings.DataType.NUMBER, ds.GetDataType());
            Assert.StartsWith("sine curve", ds.GetDescription());
            Assert.True(ds.GetYMaximum() > ds.GetYMinimum());
            Assert.Equal(DisplaySettings.DataType.IMAGE, FensavanLink.GetDisplaySettings(P, Dev + "0", "Image")[0].GetDataType());
        }

        [Fact]
        public void ImageOfAnImageProperty()
        {
            FensavanLink lnk = FensavanLink.GetFensavanLink(P, Dev + "3", "Image", null);
            Assert.Equal(0, lnk.Execute(FensavanLink.GetOutputDataObject(Dev + "3", "Image"), 0));
            System.Drawing.Bitmap bmp = null;
            string header = null;
            // Both are passed in as null and filled by GetImage.
            Assert.Equal(0, lnk.GetImage(ref bmp, ref header));
            Assert.Equal(new System.Drawing.Size(64, 48), bmp.Size);
            // More than one colour in the first row shows the bitmap carries the picture.
            Assert.True(Enumerable.Range(0, 64).Select(x => bmp.GetPixel(x, 0)).Distinct().Count() > 1);
            Assert.Contains("64 x 48", header);
        }

        [Fact]
        public void DataObjectsFromStrings()
        {
            // Spaces and commas both separate values: "1.5 2,3" gives 1.5, 2 and 3.
            Assert.Equal(new[] { 1.5, 2, 3 }, FensavanLink.GetDataObjectFromString(typeof(double), "1.5 2,3"));
            // A float[2] template still yields a single element, 4.
            Assert.Equal(new[] { 4f }, FensavanLink.GetDataObjectFromString(new float[2], "4"));
            Assert.Equal(new[] { 7, 8 }, FensavanLink.GetDataObjectFromStringArray(typeof(int), new[] { "7", "8" }));
            // For strings the text stays one element, "a b", and is not split.
            Assert.Equal(new[] { "a b" }, FensavanLink.GetDataObjectFromString(typeof(string), "a b"));
            int[] fill = new int[3];
            // Fills the given array in place; the third element, not in the text, stays 0.
            FensavanLink.FillDataObjectFromString(P, fill, "5 6");
            Assert.Equal(new[] { 5, 6, 0 }, fill);
        }

        [Fact]
        public void IniReaderRefusesAMissingFile()
        {
            // IniReader is looked up by name through reflection, so its constructor's exception
            // arrives wrapped in TargetInvocationException.
            Type ini = typeof(DisplaySettings).Assembly.GetType("FensavanTransport.IniReader");
            var e = Assert.Throws<System.Reflection.TargetInvocationException>(() => Activator.CreateInstance(ini, "/nonexistent/FensavanTransport.ini"));
            Assert.Equal("ini file /nonexistent/FensavanTransport.ini not found!", e.InnerException.Message);
        }

        [Fact]
        public void ALinkKeepsItsTransportWhenTheFactoryHasNoEntry()
        {
            // Value has no channel names, yet the link keeps its transport and Execute succeeds.
            FensavanLink lnk = FensavanLink.GetFensavanLink(P, Dev + "1", "Value", null);
            Assert.Null(lnk.GetOutputChannelNames());
            Assert.True(lnk.TransportAvailable());
            Assert.Equal(0, lnk.Execute(new float[1], 0));
        }

        [Fact]
        public void UnknownAddressesAndProtocols()
        {
            // Device 9 does not exist: Execute fails with "unknown device", an unknown property
            // gives null display settings, and an unknown protocol lists "<unavailable>".
            FensavanLink lnk = FensavanLink.GetFensavanLink(P, Dev + "9", "Value", null);
            Assert.NotEqual(FensavanLink.LINK_OK, lnk.Execute(new float[1], 0));
            Assert.Equal("unknown device", lnk.GetStatusString());
            Assert.Null(FensavanLink.GetDisplaySettings(P, Dev + "0", "Cosine"));
            Assert.Equal(new[] { "<unavailable>" }, FensavanLink.GetContextList("NOSUCH"));
        }
    }
}
