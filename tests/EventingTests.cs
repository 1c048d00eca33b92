/*
 * Subscribes lambdas to several GlobalEventing events, fires each one through its public raise
 * method, and checks what the handlers received. The hub is the shared Instance, so each test adds
 * its handlers before a try block and removes them in finally; a handler left attached would also
 * run in later tests. The first test checks arguments, order and a ref value passed along a chain
 * of handlers. The second checks that exceptions thrown by handlers end up in FensavanUtils'
 * exception list and do not reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fensavan;
using ServerClientEvents;
using Xunit;

namespace Tests
{
    /// <summary>GlobalEventing (005) as its publishers and subscribers use it.</summary>
    public class EventingTests
    {
        [Fact]
        public void EachEventGroupArrivesAndReturnCodesChain()
        {
            GlobalEventing hub = GlobalEventing.Instance;
            // Records each handler call in order; the final assertion compares the whole list, so
            // an extra, missing or reordered call fails it.
            var seen = new List<string>();
            GlobalEventing.Event_OperationMode_ManualEventHandler manual = (mon, p) => seen.Add("manual " + mon + " " + p);
            GlobalEventing.UpdateEvent_DoseBlkEventHandler dose = mon => seen.Add("dose " + mon);
            // Both push handlers get the same ref rc: this one sets it to 1, and the next
            // multiplies it by ten and adds two.
            GlobalEventing.PushDataEvent_ToClient_TcpDataArrivalEventHandler first = (int mon, GlobalEventing.TcpCom_Events cmd, ref int rc, double ts) => rc = 1;
            GlobalEventing.PushDataEvent_ToClient_TcpDataArrivalEventHandler second = (int mon, GlobalEventing.TcpCom_Events cmd, ref int rc, double ts) => rc = rc * 10 + 2;
            GlobalEventing.UpdateUI_MesssageListEventEventHandler message = (mon, ts, text, dest) => seen.Add("message " + text);
            GlobalEventing.UpdateLogfileEventEventHandler log = (text, ts) => seen.Add("log " + text);
            GlobalEventing.UpdateUI_ProgressBarEventEventHandler progress = (status, min, max, value) => seen.Add("progress " + value);
            hub.Event_OperationMode_Manual += manual;
            hub.UpdateEvent_DoseBlk += dose;
            // The order of these two subscriptions sets the result: first then second gives 12,
            // while the reverse order would give 2 and then 1.
            hub.PushDataEvent_ToClient_TcpDataArrival += first;
            hub.PushDataEvent_ToClient_TcpDataArrival += second;
            hub.UpdateUI_MesssageListEvent += message;
            hub.UpdateLogfileEvent += log;
            hub.UpdateUI_ProgressBarEvent += progress;
            try
            {
                hub.SetOperationMode_Manual(1, 7);
                hub.UpdateClient_DoseBlk(2);
                int rc = 0;
                // rc starts at 0 and is passed by ref, so after the call it holds what the last
                // handler left.
                hub.PushDataToClient_TcpDataArrived(3, GlobalEventing.TcpCom_Events.ADC_BLK, ref rc, 1.5);
                hub.UpdateUI_MessageList(4, 2.0, "beam on", 0);
                hub.UpdateLogFile("line", 3.0);
                hub.UpdateUI_ProgressBar(1, 0, 100, 42);
                // Traced: 0, then first sets 1, then second gives 1 * 10 + 2 = 12.
                Assert.Equal(12, rc);
                // The push handlers add nothing to seen, so the list holds five entries, one for
                // each of the other raise calls, in call order.
                Assert.Equal(new[] { "manual 1 7", "dose 2", "message beam on", "log line", "progress 42" }, seen);
            }
            finally
            {
                hub.Event_OperationMode_Manual -= manual;
                hub.UpdateEvent_DoseBlk -= dose;
                hub.PushDataEvent_ToClient_TcpDataArrival -= first;
                hub.PushDataEvent_ToClient_TcpDataArrival -= second;
                hub.UpdateUI_MesssageListEvent -= message;
                hub.UpdateLogfileEvent -= log;
                hub.UpdateUI_ProgressBarEvent -= progress;
            }
        }

        [Fact]
        public void HandlerExceptionsAreRecordedNotThrown()
        {
            GlobalEventing hub = GlobalEventing.Instance;
            // Each message carries the handler's argument, so the assertions can tell which raise
            // call produced which recorded exception.
            GlobalEventing.UpdateUI_AccessDeniedEventEventHandler denied = (mon, cmd) => { throw new InvalidOperationException("denied " + mon); };
            GlobalEventing.UpdateUI_EEPROMEventEventHandler eeprom = cmd => { throw new InvalidOperationException("eeprom " + cmd); };
            GlobalEventing.UpdateEvent_DoseBlkEventHandler dose = mon => { throw new InvalidOperationException("dose " + mon); };
            hub.UpdateUI_AccessDeniedEvent += denied;
            hub.UpdateUI_EEPROMEvent += eeprom;
            hub.UpdateEvent_DoseBlk += dose;
            try
            {
                hub.UpdateUI_AccessDenied(5, 9);
                hub.UpdateUI_EEPROM(6);
                hub.UpdateClient_DoseBlk(7);
                // Contains is used instead of equality because the exception list is global and
                // may hold entries from other tests.
                var recorded = FensavanUtils.GetExceptionList().Select(e => e.Message).ToArray();
                Assert.Contains("denied 5", recorded);
                Assert.Contains("eeprom 6", recorded);
                Assert.Contains("dose 7", recorded);
            }
            finally
            {
                hub.UpdateUI_AccessDeniedEvent -= denied;
                hub.UpdateUI_EEPROMEvent -= eeprom;
                hub.UpdateEvent_DoseBlk -= dose;
            }
        }
    }
}
