/*
 * Runs the lanronia binding against a SineServer in context TEST whose devices SINEDEV_0 to
 * SINEDEV_3 are reached as Dev plus a number. It covers synchronous Execute calls with read or
 * write access codes, polling through Attach alone or in groups, round trips of simple, text,
 * compound, struct and image data, alarms, the event archive, TDataType text output and error
 * codes. Writes persist on the server, and the tests that change state use different devices:
 * amplitude of device 0 here, 1 for alarms, 2 for events, 3 for data types.
 */
using System;
using System.Linq;
using System.Threading;
using lanronia;
using Xunit;

namespace Tests
{
    /// <summary>The lanronia binding (010) over its native stand-in: context TEST, SineServer.</summary>
    public class LanroniaTests
    {
        /// <summary>
        /// A device number is appended, so Dev + 0 gives "/TEST/SineServer/SINEDEV_0".
        /// </summary>
        const string Dev = "/TEST/SineServer/SINEDEV_";
        /// <summary>
        /// Access codes given to TLink: 1 reads and 3 writes; further flags are OR'd onto them
        /// further down.
        /// </summary>
        const ushort Read = 1;
        const short Write = 3;

        /// <summary>
        /// Writes value with no output buffer and a 500 ms timeout and returns the status, which
        /// the callers expect to be 0 on success.
        /// </summary>
        static int Put(string dev, string prop, object value)
        {
            return new TLink().Execute(dev, prop, null, new TDataType(value), Write, 500);
        }

        /// <summary>
        /// The status is asserted, so a failed read fails the test instead of returning the zero
        /// left in the buffer.
        /// </summary>
        static float Amplitude(int dev)
        {
            var a = new float[1];
            Assert.Equal(0, new TLink(Dev + dev, "Amplitude", new TDataType(a), null, Read).Execute());
            return a[0];
        }

        [Fact]
        public void ExecuteWritesAndReadsBackAndComputesTheSine()
        {
            // The sine checks below rely on this amplitude of 2.5.
            Assert.Equal(0, Put(Dev + 0, "Amplitude", new float[] { 2.5f }));
            Assert.Equal(2.5f, Amplitude(0));
            var sine = new float[256];
            var lnk = new TLink(Dev + 0, "Sine", new TDataType(sine), null, Read);
            Assert.Equal(0, lnk.Execute());
            Assert.Equal(256, lnk.GetCompletionDataSize());
            // Every sample within ±2.5 and a peak above 2 show that the curve was computed with
            // the new amplitude and is not merely small.
            Assert.True(sine.All(v => Math.Abs(v) <= 2.5f) && sine.Max() > 2f);
            // The completion timestamp must lie within five seconds of TKernel.GetUtcNow.
            Assert.True(Math.Abs(lnk.GetCompletionDataTimeStamp() - TKernel.GetUtcNow()) < 5);
        }

        [Fact]
        public void AttachCallsBackAtThePollRateUntilClose()
        {
            int calls = 0;
            var val = new float[1];
            var lnk = new TLink(Dev + 2, "Value", new TDataType(val), null, Read);
            // A positive return means the attach succeeded; a failing attach returns a negative
            // value, as OutputLengthAndErrors checks.
            Assert.True(lnk.Attach(3, l => Interlocked.Increment(ref calls), 50) > 0);
            Thread.Sleep(520);
            Assert.Equal(0, lnk.Close());
            int n = calls;
            // 520 ms at a 50 ms interval gives about ten callbacks; 6 to 12 leaves room for timer
            // jitter.
            Assert.InRange(n, 6, 12);
            Assert.Equal(0, lnk.GetStatus());
            Thread.Sleep(200);
            // 200 ms more would add about four calls at 50 ms, so an unchanged count shows Close
            // stopped the polling.
            Assert.Equal(n, calls);
            // Closing an already closed link returns -1.
            Assert.Equal(-1, lnk.Close());
        }

        [Fact]
        public void GroupedLinksShareOneCallbackAPoll()
        {
            int calls = 0;
            TLink.TLinkCallback cb = l => Interlocked.Increment(ref calls);
            var a = new TLink(Dev + 0, "Value", new TDataType(new float[1]), null, Read);
            var b = new TLink(Dev + 1, "Sine", new TDataType(new float[256]), null, Read);
            // Adding 4096 to mode 3 puts both links with the same callback and interval into one
            // group.
            a.Attach(3 | 4096, cb, 50);
            b.Attach(3 | 4096, cb, 50);
            Assert.Same(a.GetGroup(), b.GetGroup());
            Assert.Equal(2, a.GetGroup().GetMembers().Length);
            Thread.Sleep(520);
            a.Close();
            b.Close();
            // The same 6 to 12 range as for a single link: a grouped poll calls back once, not
            // once per member.
            Assert.InRange(calls, 6, 12);
            // Closing its members leaves a link with no group.
            Assert.Null(a.GetGroup());
        }

        [Fact]
        public void DataTypesRoundTripThroughTheServer()
        {
            // simple array, read back as another simple format
            Assert.Equal(0, Put(Dev + 3, "Numbers", new[] { 1, -2, 300 }));
            // Written as ints, read into a short buffer; only the first three elements come from
            // this write.
            var shorts = new short[16];
            Assert.Equal(0, new TLink(Dev + 3, "Numbers", new TDataType(shorts), null, Read).Execute());
            Assert.Equal(new short[] { 1, -2, 300 }, shorts.Take(3));
            // text and strings
            Assert.Equal(0, Put(Dev + 3, "Description", "sine three".ToCharArray()));
            var text = new char[64];
            Assert.Equal(0, new TLink(Dev + 3, "Description", new TDataType(text), null, Read).Execute());
            // The 64-char buffer is padded with NULs, which TrimEnd removes.
            Assert.Equal("sine three", new string(text).TrimEnd('\0'));
            var sdt = new TDataType(new sbyte[64]);
            Assert.Equal(0, new TLink(Dev + 3, "Description", sdt, null, Read).Execute());
            var signed = new sbyte[64];
            // The text read into an sbyte buffer is copied out with GetData, 64 elements from
            // offset 0.
            Assert.Equal(0, sdt.GetData(signed, 64, 0));
            Assert.Equal("sine three", new string(signed.Select(c => (char)c).ToArray()).TrimEnd('\0'));
            Assert.Equal(0, Put(Dev + 3, "Labels", new[] { "x", "why", "zed" }));
            var labels = new string[4];
            Assert.Equal(0, new TLink(Dev + 3, "Labels", new TDataType(labels), null, Read).Execute());
            // The fourth slot, beyond the three written labels, comes back as "" and not null.
            Assert.Equal(new[] { "x", "why", "zed", "" }, labels);
            // name/number compound
            var ch = new NAME16FI[4];
            ch[1] = new NAME16FI();
            // Written as NAME16, a name only, and read back as NAME16FI; only the name is
            // compared.
            Assert.Equal(0, Put(Dev + 3, "Channels", new[] { new NAME16("CH1") }));
            Assert.Equal(0, new TLink(Dev + 3, "Channels", new TDataType(ch), null, Read).Execute());
            Assert.Equal("CH1", ch[0].GetName());
            // struct: writes amplitude and frequency, reads back with the device name
            var info = new SineInfo[1];
            info[0].amplitude = 4;
            info[0].frequency = 2;
            // Writing Info also sets the device amplitude, which Amplitude(3) confirms below.
            Assert.Equal(0, Put(Dev + 3, "Info", info));
            var back = new SineInfo[1];
            var dt = new TDataType(back);
            Assert.Equal(0, new TLink(Dev + 3, "Info", dt, null, Read).Execute());
            Assert.Equal(4f, back[0].amplitude);
            Assert.Equal(4f, Amplitude(3));
            // One string per field in order: device name, amplitude, frequency and points, where
            // 256 matches the length of the sine.
            Assert.Equal(new[] { "SINEDEV_3", "4", "2", "256" }, TDataType.GetDataAsStringArray(back));
            Assert.Equal(new[] { "device", "amplitude", "frequency", "points" }, TDataType.GetChannelNames(back));
            // a client that knows only the tag, as a browser reads it
            object tagged = TDataType.MakeDataObject(Formats.Struct, 1, "SineInfo");
            // A data object made from format, count 1 and the tag "SineInfo" alone yields the same
            // strings as the typed SineInfo array.
            Assert.Equal(0, new TLink(Dev + 3, "Info", new TDataType(tagged), null, Read).Execute());
            Assert.Equal(new[] { "SINEDEV_3", "4", "2", "256" }, TDataType.GetDataAsStringArray(tagged));
            // image: header and frame of the computed picture
            var img = new DIMAGE(64 * 48);
            // The frame buffer holds 64 * 48 = 3072 pixels, matching the width and height in the
            // header.
            var idt = new TDataType(new[] { img });
            var il = new TLink(Dev + 3, "Image", idt, null, Read);
            Assert.Equal(0, il.Execute());
            int frame = img.header.frameNumber;
            Assert.Equal(64, img.header.width);
            Assert.Equal(48, img.header.height);
            // More than ten distinct values shows a drawn picture rather than a constant fill.
            Assert.True(img.frameBuffer.Distinct().Count() > 10);
            // Each read advances the frame number by one.
            il.Execute();
            Assert.Equal(frame + 1, img.header.frameNumber);
        }

        [Fact]
        public void ServerAddressLooksUpTheOs()
        {
            Assert.NotEmpty(new TServerAddress("SineServer", "TEST", "DCSEQM", null, null, 0).GetOs());
        }

        [Fact]
        public void AlarmsFollowTheAmplitude()
        {
            var mon = new TAlarms();
            // A positive return means monitoring of context TEST has started.
            Assert.True(mon.MonitorAlarms("TEST", 0) > 0);
            double t0 = TKernel.GetUtcNow();
            // An amplitude of 20 on device 1 raises one alarm; the count over the last 60 s is 1
            // for ALL and -1 for an unknown device.
            Assert.Equal(0, Put(Dev + 1, "Amplitude", new[] { 20f }));
            Assert.Equal(1, TAlarms.GetNumberOfAlarms("TEST", "CAS", "ALL", -60, -1, 0, true, true));
            Assert.Equal(-1, TAlarms.GetNumberOfAlarms("TEST", "CAS", "NOSUCHDEV", -60, -1, 0, true, true));
            var ams = TAlarms.GetAlarms("TEST", 0, 0, 0);
            Assert.Equal("SINEDEV_1", ams.Single().GetDevice());
            Assert.Single(TAlarms.GetCollapsedAlarms("TEST/SineServer", 0, 0, 0));
            Assert.Empty(TAlarms.GetAlarms("TEST", t0 - 3600, 0, 4));
            // The wait gives the monitor time to see the new alarm before HasUnacquiredAlarms is
            // asked.
            Thread.Sleep(1200);
            Assert.True(mon.HasUnacquiredAlarms());
            mon.StopMonitoring();
            Assert.Equal(new[] { "SineServer" }, TAlarms.GetAlarmServerServers("TEST", "SINE"));
            Assert.Equal(1, TAlarms.GetAlarmSystemNumber("TEST", "sine"));
            Assert.Equal("SINE", TAlarms.GetAlarmServerServerInfo("TEST", "SineServer").GetArchiveExtension());
            // Filtering by code 0x08000001 leaves one definition, with alarm code 65; unfiltered
            // there are two, and the EVENTS server gives null, not an empty array.
            Assert.Equal(65u, TAlarms.GetAlarmDefinitions("TEST", "SineServer", 0x08000001).Single().alarmCode);
            Assert.Equal(2, TAlarms.GetAlarmDefinitions("TEST", "SineServer").Length);
            Assert.Null(TAlarms.GetAlarmDefinitions("TEST", "EVENTS"));
            // back below the limit: the alarm ends and is read from the archive
            Assert.Equal(0, Put(Dev + 1, "Amplitude", new[] { 1f }));
            Assert.Equal(AlarmDescriptors.TERMINATED, TAlarms.GetCollapsedAlarms("TEST", t0 - 60, 0, 0).Single().descriptor);
            var arch = TAlarms.GetArchivedAlarms("TEST", "SINE", t0 - 60, TKernel.GetUtcNow() + 1, 0, true);
            Assert.InRange(arch.Single().starttime, (int)t0 - 1, (int)t0 + 1);
            // The same archive query asked twice returns equal results.
            Assert.Equal(arch, TAlarms.GetArchivedAlarms("TEST", "SINE", t0 - 60, TKernel.GetUtcNow() + 1, 0, true));
        }

        [Fact]
        public void EventsStoreTheValuesAtTheTrigger()
        {
            const string trig = "SINE_EVENTS";
            // The amplitude is set to 3 before the trigger; setting 5 afterwards does not change
            // the archived value, which still reads 3.
            Assert.Equal(0, Put(Dev + 2, "Amplitude", new[] { 3f }));
            Assert.Equal(0, TEvents.SendTrigger("TEST", trig, "first", 0, 1, 5, 0, 10));
            // The event time is the last entry listed up to ten seconds ahead.
            uint t = TEvents.GetEventList("TEST", trig, 0, TKernel.GetUtcNow() + 10).Last();
            Assert.Equal(0, TEvents.StopTrigger("TEST", trig));
            // Stopping a trigger that is already stopped returns a nonzero code.
            Assert.NotEqual(0, TEvents.StopTrigger("TEST", trig));
            Assert.Equal("first", TEvents.GetArchiveComment("TEST", trig, t));
            // A stored comment can be replaced.
            Assert.Equal(0, TEvents.SendComment("TEST", trig, t, "second"));
            Assert.Equal("second", TEvents.GetArchiveComment("TEST", trig, t));
            Put(Dev + 2, "Amplitude", new[] { 5f });
            var amp = new float[1];
            Assert.Equal(0, TEvents.GetArchiveData("TEST", trig, "TEST/SineServer/SINEDEV_2/Amplitude", t, new TDataType(amp)));
            Assert.Equal(3f, amp[0]);
            DHS h = TEvents.GetArchiveHeader("TEST", trig, "SineServer", "Sine", t);
            Assert.Equal(256, h.length);
            Assert.Equal(t, h.eventTime);
            Assert.Equal(1, TEvents.GetNumberOfArchivedEvents("TEST", trig, t, t));
            // Four devices existed at event time, listed from SINEDEV_0.
            Assert.Equal(4, TEvents.GetNumberOfDevices("TEST", "SineServer", t));
            Assert.Equal("SINEDEV_0", TEvents.GetDevices("TEST", "SineServer", t)[0]);
            Assert.Equal(new[] { "SineServer" }, TEvents.GetDeviceServers("TEST", trig, t));
            Assert.Contains("Sine", TEvents.GetProperties("TEST", trig, "SineServer", "SINEDEV_1", t));
            Assert.Contains("Amplitude", TEvents.GetProperties("TEST", trig, "SineServer"));
            Assert.Equal(Formats.Float, TEvents.GetPropertyInformation("TEST", "SineServer", "Sine", t).format);
            Assert.Equal(new[] { trig }, TEvents.GetArchiveContexts("TEST"));
            Assert.Equal(new[] { "TEST" }, TEvents.GetArchiveContexts("TEST", "SineServer"));
            // After removal the event no longer counts and its comment reads "no comment".
            Assert.Equal(0, TEvents.RemoveArchiveData("TEST", trig, t));
            Assert.Equal(0, TEvents.GetNumberOfArchivedEvents("TEST", trig, t, t));
            Assert.Equal("no comment", TEvents.GetArchiveComment("TEST", trig, t));
        }

        [Fact]
        public void ArrayTextJoinsTheValuesWithTheDelimiter()
        {
            // By default the values are joined with a space.
            Assert.Equal("12 -7 300", new TDataType(new[] { 12, -7, 300 }).ToString());
            Assert.Equal("abc", TDataType.GetDataAsString("abc".ToCharArray()));
            // The delimiter is global, so finally resets it with null to give the other tests the
            // space back.
            TDataType.SetDelimiter(";");
            try { Assert.Equal("12;-7;300", new TDataType(new[] { 12, -7, 300 }).ToString()); }
            finally { TDataType.SetDelimiter(null); }
        }

        [Fact]
        public void OutputLengthAndErrors()
        {
            // the output length follows the reply only with the mutable access bit
            var dl = new TDataType(new int[32]);
            new TLink(Dev + 0, "Numbers", dl, null, Read).Execute();
            // Without the 16384 bit the length stays the buffer's 32; with it, the length follows
            // the reply, here 16.
            Assert.Equal(32u, dl.GetDataArrayLength());
            new TLink(Dev + 0, "Numbers", dl, null, 16384 | Read).Execute();
            Assert.Equal(16u, dl.GetDataArrayLength());
            // errors
            var l = new TLink("/TEST/NoServer/X", "Sine", new TDataType(new float[1]), null, Read);
            // An unknown server fails with Errors.UNKNOWN_SERVER and a matching status text.
            Assert.Equal(Errors.UNKNOWN_SERVER, l.Execute());
            Assert.Contains("unknown server", l.GetStatusString());
            // An unknown context makes Attach return a negative value.
            Assert.True(new TLink("/NOCTX/SineServer/X", "Sine", new TDataType(new float[1]), null, Read).Attach(3, x => { }, 100) < 0);
        }
    }
}
