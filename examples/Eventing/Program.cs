/*
 * Attaches console handlers to events on the shared hub, raises each event once through its hub
 * method, and then prints every exception that FensavanUtils lists.
 */
using System;
using Fensavan;
using ServerClientEvents;

namespace Eventing
{
    /// <summary>
    /// The ServerClientEvents example: subscribes to one event of each group, raises them through
    /// GlobalEventing.Instance, and prints what arrived and what the hub recorded.
    /// </summary>
    class Program
    {
        static void Main()
        {
            GlobalEventing hub = GlobalEventing.Instance;
            hub.Event_OperationMode_Manual += (mon, p) => Console.WriteLine("monitor client: manual mode, monitor " + mon + ", parameter " + p);
            hub.BedarfEvent_Set += (mon, adc, burst, msg) => Console.WriteLine("monitor client -> server: blocks requested for monitor " + mon + ": adc " + adc + ", burst " + burst + ", message " + msg);
            hub.UpdateEvent_DoseBlk += mon => Console.WriteLine("server -> client: dose block of monitor " + mon);
            // The handler writes back through the ref parameter, so the 1 passed below becomes 1 *
            // 10 + 2 = 12.
            hub.PushDataEvent_ToClient_TcpDataArrival += (int mon, GlobalEventing.TcpCom_Events cmd, ref int rc, double ts) => { rc = rc * 10 + 2; Console.WriteLine("server -> database: " + cmd + " of monitor " + mon + " at " + ts); };
            hub.UpdateUI_MesssageListEvent += (mon, ts, text, dest) => Console.WriteLine("server -> UI: message '" + text + "' for monitor " + mon);
            hub.UpdateLogfileEvent += (text, ts) => Console.WriteLine("file writer: " + text);
            hub.UpdateUI_ProgressBarEvent += (status, min, max, value) => Console.WriteLine("reprogrammer: progress " + value + " of " + min + ".." + max);
            // This handler always throws, so the call on UpdateUI_AccessDenied raises an event
            // whose only subscriber fails.
            hub.UpdateUI_AccessDeniedEvent += (mon, cmd) => { throw new InvalidOperationException("handler failed for monitor " + mon); };

            hub.SetOperationMode_Manual(1, 7);
            hub.BedarfParametersSet(6, true, false, true);
            hub.UpdateClient_DoseBlk(2);
            int returnCode = 1;
            hub.PushDataToClient_TcpDataArrived(3, GlobalEventing.TcpCom_Events.ADC_BLK, ref returnCode, 12.5);
            Console.WriteLine("return code: " + returnCode);
            hub.UpdateUI_MessageList(4, 13.0, "beam on", 0);
            hub.UpdateLogFile("log line", 14.0);
            hub.UpdateUI_ProgressBar(1, 0, 100, 42);
            hub.UpdateUI_AccessDenied(5, 9);

            // The list is read only after all the events have been raised, so it shows whatever
            // FensavanUtils recorded during those calls.
            foreach (Exception ex in FensavanUtils.GetExceptionList())
                Console.WriteLine("recorded: " + ex.Message);
        }
    }
}
