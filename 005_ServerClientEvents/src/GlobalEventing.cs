/*
 * A process-wide relay between server, monitor client, database and UI code. Code gets the one
 * GlobalEventing object through Instance and subscribes handlers to its events. Other code calls
 * the matching public method, for example UpdateClient_DoseBlk for UpdateEvent_DoseBlk, which runs
 * the subscribed handlers in the order they were added. Each event keeps its handler list in a
 * private delegate field. Its add and remove accessors replace that field with an
 * Interlocked.CompareExchange retry loop, so subscribe and unsubscribe calls racing on different
 * threads do not lose each other's changes. Raise methods read the field once through ?.Invoke, so
 * raising an event with no subscribers does nothing, and a handler added after a raise does not
 * see that raise.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Fensavan;
using Microsoft.VisualBasic;

namespace ServerClientEvents
{
    /// <summary>
    /// Single hub that relays events between the server, the monitor clients, the database and the
    /// UI. Each raise method invokes its handlers synchronously on the caller's thread. Most raise
    /// methods catch a handler's exception and record it with FensavanUtils.AddExceptionToList instead
    /// of passing it back to the caller.
    /// </summary>
    public class GlobalEventing
    {
        // TCP-INDEX

        public enum TcpCom_Events
        {
            /// <summary>
            /// The values are explicit and run from 0 to 23 without gaps. UpdateUI_Config,
            /// UpdateUI_ChannelBlock and UpdateUI_Calibration cast a plain int to this type, so
            /// renumbering a member changes what every incoming integer means for their handlers.
            /// </summary>
            DOSE_BLK = 0,
            BURST_BLK = 1,
            ADC_BLK = 2,
            MESSAGE_BLK = 3,
            CLEAR_AlarmTime = 4,  // Command ErrorTime
            OPMODE = 5,
            ADCCHANNEL_BLK = 6,
            IP_BLK = 7,
            CALIB_BLK = 8,
            DOSE_BLK_SMALL = 9,
            // Tcp

            // Write/Verify
            REBOOT = 10,
            VERIFY = 11,
            WRITE = 12,

            // IP-Block, Calibrationblock
            IP_BLK_BLOCK_READ = 13,
            IP_BLK_BLOCK_WRITE = 14,

            CALIB_BLK_SECTOR_READ = 15,
            CALIB_BLK_SECTOR_READ_INDEX = 16,
            CALIB_BLK_SECTOR_WRITE = 17,

            // EEPROM
            ERASE_CHIP = 18,
            ERASE_SECTOR = 19,
            ERASE_IP_BLK = 20,
            ERASE_CALIB_BLK = 21,


            // SelfTest
            MY_DUMMY = 22,
            /// <summary>
            /// This is the highest defined value. An int above 23 or below 0 still casts to
            /// TcpCom_Events without an exception but matches no named member, so a switch over
            /// this enum sends it to its default branch.
            /// </summary>
            USER_DEFINED = 23,
        }

        // Monitor Client

        public delegate void Event_OperationMode_ManualEventHandler(int MonitorIndex, int Property_Parameter);
        /// <summary>
        /// The attribute hides the backing delegate field from debugger variable windows. Other
        /// classes reach the handler list only through the Event_OperationMode_Manual add and
        /// remove accessors below, and this class reads it only in SetOperationMode_Manual.
        /// </summary>
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Event_OperationMode_ManualEventHandler Event_OperationMode_ManualEvent;
        /// <summary>
        /// Explicit add and remove accessors manage the backing field directly. Handlers receive
        /// the monitor index and the parameter value exactly as passed to SetOperationMode_Manual,
        /// in subscription order, on the thread that called it.
        /// </summary>
        public event Event_OperationMode_ManualEventHandler Event_OperationMode_Manual
        {
            // Adds the handler without a lock. The loop builds a new list from a snapshot and
            // installs it only if no other thread changed the field in the meantime; if one did,
            // it tries again. The loop leaves only after its own swap succeeds, and each failed
            // round means another thread's swap succeeded.
            add
            {
                // This first read is only a starting guess. Another thread may replace the field
                // before the swap below, and the comparison at the end of each round detects that
                // case.
                Event_OperationMode_ManualEventHandler _Event_OperationMode_ManualEvent = Event_OperationMode_ManualEvent;
                Event_OperationMode_ManualEventHandler _Event_OperationMode_ManualEvent2;
                while (true)
                {
                    // Remembers which list the new one is built from. CompareExchange compares the
                    // field against exactly this reference, so it must stay unchanged for the
                    // whole round.
                    _Event_OperationMode_ManualEvent2 = _Event_OperationMode_ManualEvent;
                    // Delegate.Combine returns a new multicast delegate and leaves the old one
                    // untouched, so threads that are raising with the old list are unaffected.
                    // Combining onto null returns value itself, so the first subscriber becomes
                    // the whole list. Subscribing the same handler twice adds it twice, and it
                    // then runs twice per raise.
                    Event_OperationMode_ManualEventHandler value2 = (Event_OperationMode_ManualEventHandler)Delegate.Combine(_Event_OperationMode_ManualEvent2, value);
                    // CompareExchange writes value2 only if the field still holds the snapshot,
                    // and it always returns the value the field held before the call. Example:
                    // this thread read null and built [A], but another thread installed [B] first.
                    // The call returns [B] and writes nothing, so the next round combines A onto
                    // [B] and installs [B, A].
                    _Event_OperationMode_ManualEvent = Interlocked.CompareExchange(ref this.Event_OperationMode_ManualEvent, value2, _Event_OperationMode_ManualEvent2);
                    // Reference equality with the snapshot means this thread's swap was the one
                    // that happened. Otherwise the returned list becomes the snapshot for the next
                    // round.
                    if (_Event_OperationMode_ManualEvent == _Event_OperationMode_ManualEvent2)
                    {
                        break;
                    }
                }
            }
            // Mirrors add but with Delegate.Remove. The same compare-and-retry rule keeps a
            // concurrent add from being silently overwritten by a removal built from an older
            // list.
            remove
            {
                Event_OperationMode_ManualEventHandler _Event_OperationMode_ManualEvent = Event_OperationMode_ManualEvent;
                Event_OperationMode_ManualEventHandler _Event_OperationMode_ManualEvent2;
                while (true)
                {
                    _Event_OperationMode_ManualEvent2 = _Event_OperationMode_ManualEvent;
                    // Delegate.Remove drops the last occurrence of value from the list, so
                    // removing A from [A, B, A] leaves [A, B]. If value is not subscribed, the
                    // same list comes back and the swap writes an identical reference. Removing
                    // the only handler yields null, which the raise method treats as having no
                    // subscribers.
                    Event_OperationMode_ManualEventHandler value2 = (Event_OperationMode_ManualEventHandler)Delegate.Remove(_Event_OperationMode_ManualEvent2, value);
                    // Same swap rule as in add. If a concurrent add landed first, the removal is
                    // recomputed on the newer list, so the added handler survives.
                    _Event_OperationMode_ManualEvent = Interlocked.CompareExchange(ref this.Event_OperationMode_ManualEvent, value2, _Event_OperationMode_ManualEvent2);
                    if (_Event_OperationMode_ManualEvent == _Event_OperationMode_ManualEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Carries one int and no monitor index, unlike the manual variant. Handlers therefore
        /// cannot tell from the arguments which monitor a call concerns; SetOperationMode_Automatic
        /// passes only the parameter value.
        /// </summary>
        public delegate void Event_OperationMode_AutomaticEventHandler(int Property_Parameter);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Event_OperationMode_AutomaticEventHandler Event_OperationMode_AutomaticEvent;
        /// <summary>
        /// Subscribers run in the order they were added. A handler that throws stops the ones after
        /// it, because SetOperationMode_Automatic catches the exception around the whole
        /// invocation.
        /// </summary>
        public event Event_OperationMode_AutomaticEventHandler Event_OperationMode_Automatic
        {
            // Same lock-free subscribe loop as Event_OperationMode_Manual, working on this event's
            // own field, so contention here never delays the other events.
            add
            {
                Event_OperationMode_AutomaticEventHandler _Event_OperationMode_AutomaticEvent = Event_OperationMode_AutomaticEvent;
                Event_OperationMode_AutomaticEventHandler _Event_OperationMode_AutomaticEvent2;
                while (true)
                {
                    _Event_OperationMode_AutomaticEvent2 = _Event_OperationMode_AutomaticEvent;
                    // Builds a new list instead of changing the old one. A raise that already read
                    // the old list finishes with the handlers it saw, and a handler added now
                    // first runs on the next raise.
                    Event_OperationMode_AutomaticEventHandler value2 = (Event_OperationMode_AutomaticEventHandler)Delegate.Combine(_Event_OperationMode_AutomaticEvent2, value);
                    // Installs the new list only if the field has not moved since it was read.
                    // Example: two threads subscribe A and B at once to an empty event. One
                    // installs [A], the other gets [A] back instead of null, retries, and installs
                    // [A, B].
                    _Event_OperationMode_AutomaticEvent = Interlocked.CompareExchange(ref this.Event_OperationMode_AutomaticEvent, value2, _Event_OperationMode_AutomaticEvent2);
                    if (_Event_OperationMode_AutomaticEvent == _Event_OperationMode_AutomaticEvent2)
                    {
                        break;
                    }
                }
            }
            // Lock-free unsubscribe. Removing a handler that was never added leaves the list
            // unchanged and ends the loop on its first round.
            remove
            {
                Event_OperationMode_AutomaticEventHandler _Event_OperationMode_AutomaticEvent = Event_OperationMode_AutomaticEvent;
                Event_OperationMode_AutomaticEventHandler _Event_OperationMode_AutomaticEvent2;
                while (true)
                {
                    _Event_OperationMode_AutomaticEvent2 = _Event_OperationMode_AutomaticEvent;
                    // Removes only the last matching entry. A handler subscribed twice must be
                    // removed twice before it stops running.
                    Event_OperationMode_AutomaticEventHandler value2 = (Event_OperationMode_AutomaticEventHandler)Delegate.Remove(_Event_OperationMode_AutomaticEvent2, value);
                    _Event_OperationMode_AutomaticEvent = Interlocked.CompareExchange(ref this.Event_OperationMode_AutomaticEvent, value2, _Event_OperationMode_AutomaticEvent2);
                    if (_Event_OperationMode_AutomaticEvent == _Event_OperationMode_AutomaticEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The single int goes to handlers exactly as passed to SetAlarmCountReset; nothing here
        /// checks its range, so zero and negative values reach them unchanged.
        /// </summary>
        public delegate void Event_AlarmCountResetEventHandler(int AlarmCount_Parameter);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Event_AlarmCountResetEventHandler Event_AlarmCountResetEvent;
        /// <summary>
        /// Handlers share one invocation per reset call. If the first handler throws, the others do
        /// not run for that call and the exception goes to FensavanUtils.AddExceptionToList instead
        /// of the caller.
        /// </summary>
        public event Event_AlarmCountResetEventHandler Event_AlarmCountReset
        {
            // Standard retry loop: read, combine, compare-and-swap, repeat until the field still
            // held the list the new one was built from.
            add
            {
                Event_AlarmCountResetEventHandler _Event_AlarmCountResetEvent = Event_AlarmCountResetEvent;
                Event_AlarmCountResetEventHandler _Event_AlarmCountResetEvent2;
                while (true)
                {
                    _Event_AlarmCountResetEvent2 = _Event_AlarmCountResetEvent;
                    // Combine returns a fresh delegate each time. The backing field always refers
                    // to an immutable list, which is why raising while another thread subscribes
                    // cannot observe a half-built list.
                    Event_AlarmCountResetEventHandler value2 = (Event_AlarmCountResetEventHandler)Delegate.Combine(_Event_AlarmCountResetEvent2, value);
                    // The returned reference is what the field held before this attempt. It
                    // decides below whether this thread's list was installed or must be rebuilt.
                    _Event_AlarmCountResetEvent = Interlocked.CompareExchange(ref this.Event_AlarmCountResetEvent, value2, _Event_AlarmCountResetEvent2);
                    if (_Event_AlarmCountResetEvent == _Event_AlarmCountResetEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for alarm count reset handlers, with the same retry rule as add.
            remove
            {
                Event_AlarmCountResetEventHandler _Event_AlarmCountResetEvent = Event_AlarmCountResetEvent;
                Event_AlarmCountResetEventHandler _Event_AlarmCountResetEvent2;
                while (true)
                {
                    _Event_AlarmCountResetEvent2 = _Event_AlarmCountResetEvent;
                    // Removing from a null list returns null, so an unsubscribe before any
                    // subscribe leaves the field null and ends on the first round.
                    Event_AlarmCountResetEventHandler value2 = (Event_AlarmCountResetEventHandler)Delegate.Remove(_Event_AlarmCountResetEvent2, value);
                    _Event_AlarmCountResetEvent = Interlocked.CompareExchange(ref this.Event_AlarmCountResetEvent, value2, _Event_AlarmCountResetEvent2);
                    if (_Event_AlarmCountResetEvent == _Event_AlarmCountResetEvent2)
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// No arguments: handlers get only the fact that ShowMonitorStatus was called and must read
        /// any status they show from elsewhere.
        /// </summary>
        public delegate void Event_MonitorStatusEventHandler();
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Event_MonitorStatusEventHandler Event_MonitorStatusEvent;
        /// <summary>
        /// The same handler added twice runs twice for every ShowMonitorStatus call, because
        /// Combine appends without checking for duplicates.
        /// </summary>
        public event Event_MonitorStatusEventHandler Event_MonitorStatus
        {
            add
            {
                Event_MonitorStatusEventHandler _Event_MonitorStatusEvent = Event_MonitorStatusEvent;
                Event_MonitorStatusEventHandler _Event_MonitorStatusEvent2;
                while (true)
                {
                    _Event_MonitorStatusEvent2 = _Event_MonitorStatusEvent;
                    // Combining onto an existing list appends value at the end. Handlers added
                    // later run later, and this order is what every raise method follows.
                    Event_MonitorStatusEventHandler value2 = (Event_MonitorStatusEventHandler)Delegate.Combine(_Event_MonitorStatusEvent2, value);
                    // Swaps in the appended list only if the field is unchanged. On a lost race
                    // the loop starts again from the value returned here, not from a fresh read of
                    // the field.
                    _Event_MonitorStatusEvent = Interlocked.CompareExchange(ref this.Event_MonitorStatusEvent, value2, _Event_MonitorStatusEvent2);
                    if (_Event_MonitorStatusEvent == _Event_MonitorStatusEvent2)
                    {
                        break;
                    }
                }
            }
            remove
            {
                Event_MonitorStatusEventHandler _Event_MonitorStatusEvent = Event_MonitorStatusEvent;
                Event_MonitorStatusEventHandler _Event_MonitorStatusEvent2;
                while (true)
                {
                    _Event_MonitorStatusEvent2 = _Event_MonitorStatusEvent;
                    // When value appears more than once, only the last occurrence is taken out.
                    // Example: [A, B, A] minus A gives [A, B], so A still runs first on the next
                    // raise.
                    Event_MonitorStatusEventHandler value2 = (Event_MonitorStatusEventHandler)Delegate.Remove(_Event_MonitorStatusEvent2, value);
                    _Event_MonitorStatusEvent = Interlocked.CompareExchange(ref this.Event_MonitorStatusEvent, value2, _Event_MonitorStatusEvent2);
                    if (_Event_MonitorStatusEvent == _Event_MonitorStatusEvent2)
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Carries a monitor index and an int parameter. Calibration_SandR forwards both unchanged,
        /// so handlers must validate the index against their own monitor list.
        /// </summary>
        public delegate void Event_Calibration_SandREventHandler(int MonitorIndex, int Property_Parameter);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Event_Calibration_SandREventHandler Event_Calibration_SandREvent;
        /// <summary>
        /// Like all events here, the handlers run synchronously, so a slow handler delays whoever
        /// called Calibration_SandR until it returns.
        /// </summary>
        public event Event_Calibration_SandREventHandler Event_Calibration_SandR
        {
            // Lock-free subscribe for calibration handlers. The loop body runs at least once and
            // repeats only when another thread changed the list between the read and the swap.
            add
            {
                Event_Calibration_SandREventHandler _Event_Calibration_SandREvent = Event_Calibration_SandREvent;
                Event_Calibration_SandREventHandler _Event_Calibration_SandREvent2;
                while (true)
                {
                    _Event_Calibration_SandREvent2 = _Event_Calibration_SandREvent;
                    // The cast back to the concrete delegate type is needed because
                    // Delegate.Combine returns the base Delegate type. It cannot fail here,
                    // because both operands are this same handler type.
                    Event_Calibration_SandREventHandler value2 = (Event_Calibration_SandREventHandler)Delegate.Combine(_Event_Calibration_SandREvent2, value);
                    // Atomic conditional write. It succeeds only if the field still equals the
                    // snapshot taken at the top of this round.
                    _Event_Calibration_SandREvent = Interlocked.CompareExchange(ref this.Event_Calibration_SandREvent, value2, _Event_Calibration_SandREvent2);
                    if (_Event_Calibration_SandREvent == _Event_Calibration_SandREvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe for calibration handlers. A handler removed while a raise is running
            // still finishes for that raise, because the raise holds the older list.
            remove
            {
                Event_Calibration_SandREventHandler _Event_Calibration_SandREvent = Event_Calibration_SandREvent;
                Event_Calibration_SandREventHandler _Event_Calibration_SandREvent2;
                while (true)
                {
                    _Event_Calibration_SandREvent2 = _Event_Calibration_SandREvent;
                    // Delegate.Remove compares by target and method, so a different lambda with
                    // the same body is not matched and nothing is removed.
                    Event_Calibration_SandREventHandler value2 = (Event_Calibration_SandREventHandler)Delegate.Remove(_Event_Calibration_SandREvent2, value);
                    _Event_Calibration_SandREvent = Interlocked.CompareExchange(ref this.Event_Calibration_SandREvent, value2, _Event_Calibration_SandREvent2);
                    if (_Event_Calibration_SandREvent == _Event_Calibration_SandREvent2)
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// The monitor index is the only argument. Handlers receive no block contents and must
        /// fetch the data for that monitor themselves.
        /// </summary>
        public delegate void UpdateEvent_DoseBlkEventHandler(int MonitorIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateEvent_DoseBlkEventHandler UpdateEvent_DoseBlkEvent;
        /// <summary>
        /// Raised by UpdateClient_DoseBlk. With no subscribers the backing field is null and the
        /// raise does nothing.
        /// </summary>
        public event UpdateEvent_DoseBlkEventHandler UpdateEvent_DoseBlk
        {
            // Same compare-and-swap subscribe loop, on the dose block field.
            add
            {
                UpdateEvent_DoseBlkEventHandler _UpdateEvent_DoseBlkEvent = UpdateEvent_DoseBlkEvent;
                UpdateEvent_DoseBlkEventHandler _UpdateEvent_DoseBlkEvent2;
                while (true)
                {
                    _UpdateEvent_DoseBlkEvent2 = _UpdateEvent_DoseBlkEvent;
                    // Appends value. If value is itself a multicast delegate, all of its entries
                    // are appended in their own order.
                    UpdateEvent_DoseBlkEventHandler value2 = (UpdateEvent_DoseBlkEventHandler)Delegate.Combine(_UpdateEvent_DoseBlkEvent2, value);
                    // Writes the combined list only if the field still equals the snapshot. The
                    // return value tells the loop whether another subscriber got in first.
                    _UpdateEvent_DoseBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_DoseBlkEvent, value2, _UpdateEvent_DoseBlkEvent2);
                    if (_UpdateEvent_DoseBlkEvent == _UpdateEvent_DoseBlkEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe for dose block handlers, retrying if the list changed between the read
            // and the swap.
            remove
            {
                UpdateEvent_DoseBlkEventHandler _UpdateEvent_DoseBlkEvent = UpdateEvent_DoseBlkEvent;
                UpdateEvent_DoseBlkEventHandler _UpdateEvent_DoseBlkEvent2;
                while (true)
                {
                    _UpdateEvent_DoseBlkEvent2 = _UpdateEvent_DoseBlkEvent;
                    // If value is a multicast delegate, Remove takes out that exact sequence only
                    // when it appears contiguously; otherwise the list comes back unchanged.
                    UpdateEvent_DoseBlkEventHandler value2 = (UpdateEvent_DoseBlkEventHandler)Delegate.Remove(_UpdateEvent_DoseBlkEvent2, value);
                    _UpdateEvent_DoseBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_DoseBlkEvent, value2, _UpdateEvent_DoseBlkEvent2);
                    if (_UpdateEvent_DoseBlkEvent == _UpdateEvent_DoseBlkEvent2)
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Carries the monitor index to burst block handlers, raised through UpdateClient_BurstBlk.
        /// </summary>
        public delegate void UpdateEvent_BurstBlkEventHandler(int MonitorIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateEvent_BurstBlkEventHandler UpdateEvent_BurstBlkEvent;
        /// <summary>
        /// Subscribers are independent of the dose and ADC block events. Code that wants every
        /// block kind must subscribe to each event separately.
        /// </summary>
        public event UpdateEvent_BurstBlkEventHandler UpdateEvent_BurstBlk
        {
            // Lock-free subscribe, as for the other block events.
            add
            {
                UpdateEvent_BurstBlkEventHandler _UpdateEvent_BurstBlkEvent = UpdateEvent_BurstBlkEvent;
                UpdateEvent_BurstBlkEventHandler _UpdateEvent_BurstBlkEvent2;
                while (true)
                {
                    _UpdateEvent_BurstBlkEvent2 = _UpdateEvent_BurstBlkEvent;
                    // Builds the new burst block list from the snapshot, leaving the list seen by
                    // any running raise unchanged.
                    UpdateEvent_BurstBlkEventHandler value2 = (UpdateEvent_BurstBlkEventHandler)Delegate.Combine(_UpdateEvent_BurstBlkEvent2, value);
                    // Example of contention: the snapshot is [A]. Another thread removes A,
                    // leaving null, before this swap. CompareExchange returns null rather than
                    // [A], so this thread retries and installs just [B] instead of restoring A.
                    _UpdateEvent_BurstBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_BurstBlkEvent, value2, _UpdateEvent_BurstBlkEvent2);
                    if (_UpdateEvent_BurstBlkEvent == _UpdateEvent_BurstBlkEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe for burst block handlers.
            remove
            {
                UpdateEvent_BurstBlkEventHandler _UpdateEvent_BurstBlkEvent = UpdateEvent_BurstBlkEvent;
                UpdateEvent_BurstBlkEventHandler _UpdateEvent_BurstBlkEvent2;
                while (true)
                {
                    _UpdateEvent_BurstBlkEvent2 = _UpdateEvent_BurstBlkEvent;
                    // Delegate.Remove returns null when the last entry goes, which restores the
                    // no-subscriber state in which the raise method skips the call.
                    UpdateEvent_BurstBlkEventHandler value2 = (UpdateEvent_BurstBlkEventHandler)Delegate.Remove(_UpdateEvent_BurstBlkEvent2, value);
                    _UpdateEvent_BurstBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_BurstBlkEvent, value2, _UpdateEvent_BurstBlkEvent2);
                    if (_UpdateEvent_BurstBlkEvent == _UpdateEvent_BurstBlkEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// ADC block update notification, carrying only the monitor index.
        /// </summary>
        public delegate void UpdateEvent_AdcBlkEventHandler(int MonitorIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateEvent_AdcBlkEventHandler UpdateEvent_AdcBlkEvent;
        /// <summary>
        /// Raised from UpdateClient_AdcBlk. A handler exception there is caught and stops later ADC
        /// handlers for that call only.
        /// </summary>
        public event UpdateEvent_AdcBlkEventHandler UpdateEvent_AdcBlk
        {
            // Subscribe loop for ADC block handlers.
            add
            {
                UpdateEvent_AdcBlkEventHandler _UpdateEvent_AdcBlkEvent = UpdateEvent_AdcBlkEvent;
                UpdateEvent_AdcBlkEventHandler _UpdateEvent_AdcBlkEvent2;
                while (true)
                {
                    _UpdateEvent_AdcBlkEvent2 = _UpdateEvent_AdcBlkEvent;
                    // Combining a null value returns the existing list unchanged, so subscribing
                    // null has no effect beyond one swap of an identical reference.
                    UpdateEvent_AdcBlkEventHandler value2 = (UpdateEvent_AdcBlkEventHandler)Delegate.Combine(_UpdateEvent_AdcBlkEvent2, value);
                    // Compare-and-swap against this event's own field. Contention on other events
                    // never makes this loop retry.
                    _UpdateEvent_AdcBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_AdcBlkEvent, value2, _UpdateEvent_AdcBlkEvent2);
                    if (_UpdateEvent_AdcBlkEvent == _UpdateEvent_AdcBlkEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for ADC block handlers.
            remove
            {
                UpdateEvent_AdcBlkEventHandler _UpdateEvent_AdcBlkEvent = UpdateEvent_AdcBlkEvent;
                UpdateEvent_AdcBlkEventHandler _UpdateEvent_AdcBlkEvent2;
                while (true)
                {
                    _UpdateEvent_AdcBlkEvent2 = _UpdateEvent_AdcBlkEvent;
                    // Removing null also returns the list unchanged.
                    UpdateEvent_AdcBlkEventHandler value2 = (UpdateEvent_AdcBlkEventHandler)Delegate.Remove(_UpdateEvent_AdcBlkEvent2, value);
                    _UpdateEvent_AdcBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_AdcBlkEvent, value2, _UpdateEvent_AdcBlkEvent2);
                    if (_UpdateEvent_AdcBlkEvent == _UpdateEvent_AdcBlkEvent2)
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Message block update notification with the monitor index, raised by
        /// UpdateClient_MessageBlk.
        /// </summary>
        public delegate void UpdateEvent_MessageBlkEventHandler(int MonitorIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateEvent_MessageBlkEventHandler UpdateEvent_MessageBlkEvent;
        /// <summary>
        /// Explicit accessors replace compiler locking with the CAS loop. Other classes see only +=
        /// and -=, never the backing field.
        /// </summary>
        public event UpdateEvent_MessageBlkEventHandler UpdateEvent_MessageBlk
        {
            // Subscribe for message block handlers.
            add
            {
                UpdateEvent_MessageBlkEventHandler _UpdateEvent_MessageBlkEvent = UpdateEvent_MessageBlkEvent;
                UpdateEvent_MessageBlkEventHandler _UpdateEvent_MessageBlkEvent2;
                while (true)
                {
                    _UpdateEvent_MessageBlkEvent2 = _UpdateEvent_MessageBlkEvent;
                    // Creates the appended list; the previous list object stays valid for any
                    // invocation already in progress.
                    UpdateEvent_MessageBlkEventHandler value2 = (UpdateEvent_MessageBlkEventHandler)Delegate.Combine(_UpdateEvent_MessageBlkEvent2, value);
                    // Installs the list only if the field is unchanged since the snapshot, and
                    // returns the field's value either way.
                    _UpdateEvent_MessageBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_MessageBlkEvent, value2, _UpdateEvent_MessageBlkEvent2);
                    if (_UpdateEvent_MessageBlkEvent == _UpdateEvent_MessageBlkEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe for message block handlers.
            remove
            {
                UpdateEvent_MessageBlkEventHandler _UpdateEvent_MessageBlkEvent = UpdateEvent_MessageBlkEvent;
                UpdateEvent_MessageBlkEventHandler _UpdateEvent_MessageBlkEvent2;
                while (true)
                {
                    _UpdateEvent_MessageBlkEvent2 = _UpdateEvent_MessageBlkEvent;
                    // Takes out the last matching entry. Handler order among the remaining entries
                    // is preserved.
                    UpdateEvent_MessageBlkEventHandler value2 = (UpdateEvent_MessageBlkEventHandler)Delegate.Remove(_UpdateEvent_MessageBlkEvent2, value);
                    _UpdateEvent_MessageBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_MessageBlkEvent, value2, _UpdateEvent_MessageBlkEvent2);
                    if (_UpdateEvent_MessageBlkEvent == _UpdateEvent_MessageBlkEvent2)
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Calibration block update notification, distinct from Event_Calibration_SandR, which also
        /// carries a parameter value.
        /// </summary>
        public delegate void UpdateEvent_CalibBlkEventHandler(int MonitorIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateEvent_CalibBlkEventHandler UpdateEvent_CalibBlkEvent;
        /// <summary>
        /// Raised through UpdateClient_CalibBlk with the monitor index as the only argument.
        /// </summary>
        public event UpdateEvent_CalibBlkEventHandler UpdateEvent_CalibBlk
        {
            // Subscribe for calibration block handlers, same retry rule.
            add
            {
                UpdateEvent_CalibBlkEventHandler _UpdateEvent_CalibBlkEvent = UpdateEvent_CalibBlkEvent;
                UpdateEvent_CalibBlkEventHandler _UpdateEvent_CalibBlkEvent2;
                while (true)
                {
                    _UpdateEvent_CalibBlkEvent2 = _UpdateEvent_CalibBlkEvent;
                    // Fresh combined delegate per attempt, so a failed round simply discards
                    // value2 and builds another.
                    UpdateEvent_CalibBlkEventHandler value2 = (UpdateEvent_CalibBlkEventHandler)Delegate.Combine(_UpdateEvent_CalibBlkEvent2, value);
                    // A failed swap writes nothing. The returned list is reused as the next
                    // snapshot without rereading the field.
                    _UpdateEvent_CalibBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_CalibBlkEvent, value2, _UpdateEvent_CalibBlkEvent2);
                    if (_UpdateEvent_CalibBlkEvent == _UpdateEvent_CalibBlkEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe for calibration block handlers.
            remove
            {
                UpdateEvent_CalibBlkEventHandler _UpdateEvent_CalibBlkEvent = UpdateEvent_CalibBlkEvent;
                UpdateEvent_CalibBlkEventHandler _UpdateEvent_CalibBlkEvent2;
                while (true)
                {
                    _UpdateEvent_CalibBlkEvent2 = _UpdateEvent_CalibBlkEvent;
                    // A removal computed from a stale snapshot is never written; the comparison
                    // after CompareExchange forces a rebuild from the current list.
                    UpdateEvent_CalibBlkEventHandler value2 = (UpdateEvent_CalibBlkEventHandler)Delegate.Remove(_UpdateEvent_CalibBlkEvent2, value);
                    _UpdateEvent_CalibBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_CalibBlkEvent, value2, _UpdateEvent_CalibBlkEvent2);
                    if (_UpdateEvent_CalibBlkEvent == _UpdateEvent_CalibBlkEvent2)
                    {
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// IP block update notification, carrying the monitor index to handlers subscribed here.
        /// </summary>
        public delegate void UpdateEvent_IpBlkEventHandler(int MonitorIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateEvent_IpBlkEventHandler UpdateEvent_IpBlkEvent;
        /// <summary>
        /// Raised by UpdateClient_IpBlk. It is separate from UpdateUI_IPBlockEvent, which also
        /// carries a TimeStamp and is raised by UpdateUI_IPBlock.
        /// </summary>
        public event UpdateEvent_IpBlkEventHandler UpdateEvent_IpBlk
        {
            // Subscribe for IP block handlers.
            add
            {
                UpdateEvent_IpBlkEventHandler _UpdateEvent_IpBlkEvent = UpdateEvent_IpBlkEvent;
                UpdateEvent_IpBlkEventHandler _UpdateEvent_IpBlkEvent2;
                while (true)
                {
                    _UpdateEvent_IpBlkEvent2 = _UpdateEvent_IpBlkEvent;
                    // Appends the new handler behind the existing ones, so it runs last on the
                    // next raise.
                    UpdateEvent_IpBlkEventHandler value2 = (UpdateEvent_IpBlkEventHandler)Delegate.Combine(_UpdateEvent_IpBlkEvent2, value);
                    // Same guarded write: it takes effect only when nobody changed the field
                    // between the snapshot and this call.
                    _UpdateEvent_IpBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_IpBlkEvent, value2, _UpdateEvent_IpBlkEvent2);
                    if (_UpdateEvent_IpBlkEvent == _UpdateEvent_IpBlkEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe for IP block handlers.
            remove
            {
                UpdateEvent_IpBlkEventHandler _UpdateEvent_IpBlkEvent = UpdateEvent_IpBlkEvent;
                UpdateEvent_IpBlkEventHandler _UpdateEvent_IpBlkEvent2;
                while (true)
                {
                    _UpdateEvent_IpBlkEvent2 = _UpdateEvent_IpBlkEvent;
                    // If the handler is not in the list, the same reference comes back, the swap
                    // succeeds trivially, and the loop ends.
                    UpdateEvent_IpBlkEventHandler value2 = (UpdateEvent_IpBlkEventHandler)Delegate.Remove(_UpdateEvent_IpBlkEvent2, value);
                    _UpdateEvent_IpBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_IpBlkEvent, value2, _UpdateEvent_IpBlkEvent2);
                    if (_UpdateEvent_IpBlkEvent == _UpdateEvent_IpBlkEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Energy lookup table block notification, raised by UpdateClient_LookupTable_EnergyBlk
        /// with the monitor index.
        /// </summary>
        public delegate void UpdateEvent_LookupTable_EnergyBlkEventHandler(int MonitorIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateEvent_LookupTable_EnergyBlkEventHandler UpdateEvent_LookupTable_EnergyBlkEvent;
        /// <summary>
        /// Separate from UpdateEvent_LookupTable_TimeBlk and UpdateEvent_AllLookupBlk; raising one
        /// of these three does not raise the others.
        /// </summary>
        public event UpdateEvent_LookupTable_EnergyBlkEventHandler UpdateEvent_LookupTable_EnergyBlk
        {
            // Subscribe loop for energy lookup table handlers.
            add
            {
                UpdateEvent_LookupTable_EnergyBlkEventHandler _UpdateEvent_LookupTable_EnergyBlkEvent = UpdateEvent_LookupTable_EnergyBlkEvent;
                UpdateEvent_LookupTable_EnergyBlkEventHandler _UpdateEvent_LookupTable_EnergyBlkEvent2;
                while (true)
                {
                    _UpdateEvent_LookupTable_EnergyBlkEvent2 = _UpdateEvent_LookupTable_EnergyBlkEvent;
                    // Combines onto the snapshot; with no earlier subscribers the result is value
                    // itself.
                    UpdateEvent_LookupTable_EnergyBlkEventHandler value2 = (UpdateEvent_LookupTable_EnergyBlkEventHandler)Delegate.Combine(_UpdateEvent_LookupTable_EnergyBlkEvent2, value);
                    // Atomic check-and-set on the energy lookup field; its return value drives the
                    // retry decision below.
                    _UpdateEvent_LookupTable_EnergyBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_LookupTable_EnergyBlkEvent, value2, _UpdateEvent_LookupTable_EnergyBlkEvent2);
                    if (_UpdateEvent_LookupTable_EnergyBlkEvent == _UpdateEvent_LookupTable_EnergyBlkEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for energy lookup table handlers.
            remove
            {
                UpdateEvent_LookupTable_EnergyBlkEventHandler _UpdateEvent_LookupTable_EnergyBlkEvent = UpdateEvent_LookupTable_EnergyBlkEvent;
                UpdateEvent_LookupTable_EnergyBlkEventHandler _UpdateEvent_LookupTable_EnergyBlkEvent2;
                while (true)
                {
                    _UpdateEvent_LookupTable_EnergyBlkEvent2 = _UpdateEvent_LookupTable_EnergyBlkEvent;
                    // Example: [A, B] minus C returns [A, B] unchanged, because C was never
                    // subscribed.
                    UpdateEvent_LookupTable_EnergyBlkEventHandler value2 = (UpdateEvent_LookupTable_EnergyBlkEventHandler)Delegate.Remove(_UpdateEvent_LookupTable_EnergyBlkEvent2, value);
                    _UpdateEvent_LookupTable_EnergyBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_LookupTable_EnergyBlkEvent, value2, _UpdateEvent_LookupTable_EnergyBlkEvent2);
                    if (_UpdateEvent_LookupTable_EnergyBlkEvent == _UpdateEvent_LookupTable_EnergyBlkEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Time lookup table block notification with the monitor index, raised by
        /// UpdateClient_LookupTable_TimeBlk.
        /// </summary>
        public delegate void UpdateEvent_LookupTable_TimeBlkEventHandler(int MonitorIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateEvent_LookupTable_TimeBlkEventHandler UpdateEvent_LookupTable_TimeBlkEvent;
        /// <summary>
        /// Handlers run in subscription order on the calling thread; an exception from one ends the
        /// invocation for the rest.
        /// </summary>
        public event UpdateEvent_LookupTable_TimeBlkEventHandler UpdateEvent_LookupTable_TimeBlk
        {
            // Subscribe loop for time lookup table handlers.
            add
            {
                UpdateEvent_LookupTable_TimeBlkEventHandler _UpdateEvent_LookupTable_TimeBlkEvent = UpdateEvent_LookupTable_TimeBlkEvent;
                UpdateEvent_LookupTable_TimeBlkEventHandler _UpdateEvent_LookupTable_TimeBlkEvent2;
                while (true)
                {
                    _UpdateEvent_LookupTable_TimeBlkEvent2 = _UpdateEvent_LookupTable_TimeBlkEvent;
                    // New list built from the snapshot; the snapshot list itself is never
                    // modified.
                    UpdateEvent_LookupTable_TimeBlkEventHandler value2 = (UpdateEvent_LookupTable_TimeBlkEventHandler)Delegate.Combine(_UpdateEvent_LookupTable_TimeBlkEvent2, value);
                    // Writes only if unchanged, otherwise returns the newer list for the next
                    // attempt.
                    _UpdateEvent_LookupTable_TimeBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_LookupTable_TimeBlkEvent, value2, _UpdateEvent_LookupTable_TimeBlkEvent2);
                    if (_UpdateEvent_LookupTable_TimeBlkEvent == _UpdateEvent_LookupTable_TimeBlkEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for time lookup table handlers.
            remove
            {
                UpdateEvent_LookupTable_TimeBlkEventHandler _UpdateEvent_LookupTable_TimeBlkEvent = UpdateEvent_LookupTable_TimeBlkEvent;
                UpdateEvent_LookupTable_TimeBlkEventHandler _UpdateEvent_LookupTable_TimeBlkEvent2;
                while (true)
                {
                    _UpdateEvent_LookupTable_TimeBlkEvent2 = _UpdateEvent_LookupTable_TimeBlkEvent;
                    // Removes the last occurrence. Duplicate subscriptions need matching removals.
                    UpdateEvent_LookupTable_TimeBlkEventHandler value2 = (UpdateEvent_LookupTable_TimeBlkEventHandler)Delegate.Remove(_UpdateEvent_LookupTable_TimeBlkEvent2, value);
                    _UpdateEvent_LookupTable_TimeBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_LookupTable_TimeBlkEvent, value2, _UpdateEvent_LookupTable_TimeBlkEvent2);
                    if (_UpdateEvent_LookupTable_TimeBlkEvent == _UpdateEvent_LookupTable_TimeBlkEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Combined lookup notification carrying the monitor index. Note the raise method is named
        /// UpdateClient_AllLookupsBlk with an extra s.
        /// </summary>
        public delegate void UpdateEvent_AllLookupBlkEventHandler(int MonitorIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateEvent_AllLookupBlkEventHandler UpdateEvent_AllLookupBlkEvent;
        /// <summary>
        /// Subscribing here does not subscribe to the energy or time lookup events. A handler that
        /// wants all three notifications must attach to each.
        /// </summary>
        public event UpdateEvent_AllLookupBlkEventHandler UpdateEvent_AllLookupBlk
        {
            // Subscribe loop for all-lookup handlers.
            add
            {
                UpdateEvent_AllLookupBlkEventHandler _UpdateEvent_AllLookupBlkEvent = UpdateEvent_AllLookupBlkEvent;
                UpdateEvent_AllLookupBlkEventHandler _UpdateEvent_AllLookupBlkEvent2;
                while (true)
                {
                    _UpdateEvent_AllLookupBlkEvent2 = _UpdateEvent_AllLookupBlkEvent;
                    // Appends value to the snapshot list.
                    UpdateEvent_AllLookupBlkEventHandler value2 = (UpdateEvent_AllLookupBlkEventHandler)Delegate.Combine(_UpdateEvent_AllLookupBlkEvent2, value);
                    // Guarded swap; a concurrent change to this field sends the loop round again
                    // with the returned list.
                    _UpdateEvent_AllLookupBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_AllLookupBlkEvent, value2, _UpdateEvent_AllLookupBlkEvent2);
                    if (_UpdateEvent_AllLookupBlkEvent == _UpdateEvent_AllLookupBlkEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for all-lookup handlers.
            remove
            {
                UpdateEvent_AllLookupBlkEventHandler _UpdateEvent_AllLookupBlkEvent = UpdateEvent_AllLookupBlkEvent;
                UpdateEvent_AllLookupBlkEventHandler _UpdateEvent_AllLookupBlkEvent2;
                while (true)
                {
                    _UpdateEvent_AllLookupBlkEvent2 = _UpdateEvent_AllLookupBlkEvent;
                    // Returns null when the removed handler was the only one, which the raise
                    // method treats as no subscribers.
                    UpdateEvent_AllLookupBlkEventHandler value2 = (UpdateEvent_AllLookupBlkEventHandler)Delegate.Remove(_UpdateEvent_AllLookupBlkEvent2, value);
                    _UpdateEvent_AllLookupBlkEvent = Interlocked.CompareExchange(ref this.UpdateEvent_AllLookupBlkEvent, value2, _UpdateEvent_AllLookupBlkEvent2);
                    if (_UpdateEvent_AllLookupBlkEvent == _UpdateEvent_AllLookupBlkEvent2)
                    {
                        break;
                    }
                }
            }
        }


        // Monitor Client -> Server

        public delegate void BedarfEvent_SetEventHandler(int MonitorIndex, bool Request_AdcBlk, bool Request_BurstBlk, bool Request_MessageBlk);
        /// <summary>
        /// Hides the Bedarf backing field from debugger views; BedarfParametersSet is the only
        /// method here that invokes it.
        /// </summary>
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BedarfEvent_SetEventHandler BedarfEvent_SetEvent;
        /// <summary>
        /// Handlers receive the monitor index and three independent request flags, all passed
        /// through from BedarfParametersSet without change or validation.
        /// </summary>
        public event BedarfEvent_SetEventHandler BedarfEvent_Set
        {
            // Subscribe loop for Bedarf handlers, same compare-and-swap retry as every other event
            // here.
            add
            {
                BedarfEvent_SetEventHandler _BedarfEvent_SetEvent = BedarfEvent_SetEvent;
                BedarfEvent_SetEventHandler _BedarfEvent_SetEvent2;
                while (true)
                {
                    _BedarfEvent_SetEvent2 = _BedarfEvent_SetEvent;
                    // Builds the extended list. Until the swap succeeds, raises keep using the
                    // list that was current.
                    BedarfEvent_SetEventHandler value2 = (BedarfEvent_SetEventHandler)Delegate.Combine(_BedarfEvent_SetEvent2, value);
                    // Installs the list only when the field still equals the snapshot; the
                    // returned value is compared right after.
                    _BedarfEvent_SetEvent = Interlocked.CompareExchange(ref this.BedarfEvent_SetEvent, value2, _BedarfEvent_SetEvent2);
                    if (_BedarfEvent_SetEvent == _BedarfEvent_SetEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for Bedarf handlers.
            remove
            {
                BedarfEvent_SetEventHandler _BedarfEvent_SetEvent = BedarfEvent_SetEvent;
                BedarfEvent_SetEventHandler _BedarfEvent_SetEvent2;
                while (true)
                {
                    _BedarfEvent_SetEvent2 = _BedarfEvent_SetEvent;
                    // Drops the last matching entry from a copy; the snapshot list stays intact
                    // for raises in progress.
                    BedarfEvent_SetEventHandler value2 = (BedarfEvent_SetEventHandler)Delegate.Remove(_BedarfEvent_SetEvent2, value);
                    _BedarfEvent_SetEvent = Interlocked.CompareExchange(ref this.BedarfEvent_SetEvent, value2, _BedarfEvent_SetEvent2);
                    if (_BedarfEvent_SetEvent == _BedarfEvent_SetEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Carries the monitor index, Fifo_Depth and AFlag, all ints, forwarded unchanged from
        /// Client_SelectMonitor_Transfer_Fifo. No range is enforced on any of them here.
        /// </summary>
        public delegate void ClientEvent_SelectMonitor_Transfer_FifoEventHandler(int MonitorIndex, int Fifo_Depth, int AFlag);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ClientEvent_SelectMonitor_Transfer_FifoEventHandler ClientEvent_SelectMonitor_Transfer_FifoEvent;
        /// <summary>
        /// Handlers run synchronously in subscription order, so the caller of
        /// Client_SelectMonitor_Transfer_Fifo waits until every handler has returned or one has
        /// thrown.
        /// </summary>
        public event ClientEvent_SelectMonitor_Transfer_FifoEventHandler ClientEvent_SelectMonitor_Transfer_Fifo
        {
            // Subscribe loop for FIFO transfer handlers.
            add
            {
                ClientEvent_SelectMonitor_Transfer_FifoEventHandler _ClientEvent_SelectMonitor_Transfer_FifoEvent = ClientEvent_SelectMonitor_Transfer_FifoEvent;
                ClientEvent_SelectMonitor_Transfer_FifoEventHandler _ClientEvent_SelectMonitor_Transfer_FifoEvent2;
                while (true)
                {
                    _ClientEvent_SelectMonitor_Transfer_FifoEvent2 = _ClientEvent_SelectMonitor_Transfer_FifoEvent;
                    // Appends value to the snapshot list.
                    ClientEvent_SelectMonitor_Transfer_FifoEventHandler value2 = (ClientEvent_SelectMonitor_Transfer_FifoEventHandler)Delegate.Combine(_ClientEvent_SelectMonitor_Transfer_FifoEvent2, value);
                    // Compare-and-swap on the FIFO transfer field; a mismatch means another thread
                    // changed the list first.
                    _ClientEvent_SelectMonitor_Transfer_FifoEvent = Interlocked.CompareExchange(ref this.ClientEvent_SelectMonitor_Transfer_FifoEvent, value2, _ClientEvent_SelectMonitor_Transfer_FifoEvent2);
                    if (_ClientEvent_SelectMonitor_Transfer_FifoEvent == _ClientEvent_SelectMonitor_Transfer_FifoEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for FIFO transfer handlers.
            remove
            {
                ClientEvent_SelectMonitor_Transfer_FifoEventHandler _ClientEvent_SelectMonitor_Transfer_FifoEvent = ClientEvent_SelectMonitor_Transfer_FifoEvent;
                ClientEvent_SelectMonitor_Transfer_FifoEventHandler _ClientEvent_SelectMonitor_Transfer_FifoEvent2;
                while (true)
                {
                    _ClientEvent_SelectMonitor_Transfer_FifoEvent2 = _ClientEvent_SelectMonitor_Transfer_FifoEvent;
                    // Removes the last occurrence; an unknown handler leaves the list unchanged.
                    ClientEvent_SelectMonitor_Transfer_FifoEventHandler value2 = (ClientEvent_SelectMonitor_Transfer_FifoEventHandler)Delegate.Remove(_ClientEvent_SelectMonitor_Transfer_FifoEvent2, value);
                    _ClientEvent_SelectMonitor_Transfer_FifoEvent = Interlocked.CompareExchange(ref this.ClientEvent_SelectMonitor_Transfer_FifoEvent, value2, _ClientEvent_SelectMonitor_Transfer_FifoEvent2);
                    if (_ClientEvent_SelectMonitor_Transfer_FifoEvent == _ClientEvent_SelectMonitor_Transfer_FifoEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Carries the monitor index and a typed TcpCom_Events value. ClientUpdated_BedarfData
        /// raises it and passes the enum through without converting it.
        /// </summary>
        public delegate void UpdateClientBedarfTSEventEventHandler(int MonitorIndex, TcpCom_Events CommandIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateClientBedarfTSEventEventHandler UpdateClientBedarfTSEventEvent;
        /// <summary>
        /// The extra Event in the name is part of the public event name; subscribers must use
        /// UpdateClientBedarfTSEvent exactly.
        /// </summary>
        public event UpdateClientBedarfTSEventEventHandler UpdateClientBedarfTSEvent
        {
            // Subscribe loop for this Bedarf update event.
            add
            {
                UpdateClientBedarfTSEventEventHandler _UpdateClientBedarfTSEventEvent = UpdateClientBedarfTSEventEvent;
                UpdateClientBedarfTSEventEventHandler _UpdateClientBedarfTSEventEvent2;
                while (true)
                {
                    _UpdateClientBedarfTSEventEvent2 = _UpdateClientBedarfTSEventEvent;
                    // New list from snapshot plus value.
                    UpdateClientBedarfTSEventEventHandler value2 = (UpdateClientBedarfTSEventEventHandler)Delegate.Combine(_UpdateClientBedarfTSEventEvent2, value);
                    // Guarded swap; retried from the returned list if the field moved.
                    _UpdateClientBedarfTSEventEvent = Interlocked.CompareExchange(ref this.UpdateClientBedarfTSEventEvent, value2, _UpdateClientBedarfTSEventEvent2);
                    if (_UpdateClientBedarfTSEventEvent == _UpdateClientBedarfTSEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for this Bedarf update event.
            remove
            {
                UpdateClientBedarfTSEventEventHandler _UpdateClientBedarfTSEventEvent = UpdateClientBedarfTSEventEvent;
                UpdateClientBedarfTSEventEventHandler _UpdateClientBedarfTSEventEvent2;
                while (true)
                {
                    _UpdateClientBedarfTSEventEvent2 = _UpdateClientBedarfTSEventEvent;
                    // Last-occurrence removal from a copy of the list.
                    UpdateClientBedarfTSEventEventHandler value2 = (UpdateClientBedarfTSEventEventHandler)Delegate.Remove(_UpdateClientBedarfTSEventEvent2, value);
                    _UpdateClientBedarfTSEventEvent = Interlocked.CompareExchange(ref this.UpdateClientBedarfTSEventEvent, value2, _UpdateClientBedarfTSEventEvent2);
                    if (_UpdateClientBedarfTSEventEvent == _UpdateClientBedarfTSEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        // Server -> Database

        public delegate void PushDataEvent_ToClient_TcpDataArrivalEventHandler(int MonitorIndex, TcpCom_Events CommandIndex, ref int ReturnCode, double TimeStamp);
        /// <summary>
        /// Hides the backing field; only PushDataToClient_TcpDataArrived invokes it.
        /// </summary>
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PushDataEvent_ToClient_TcpDataArrivalEventHandler PushDataEvent_ToClient_TcpDataArrivalEvent;
        /// <summary>
        /// The only event here with a ref parameter. Every handler reads and may overwrite the same
        /// ReturnCode variable, which belongs to the caller of PushDataToClient_TcpDataArrived.
        /// </summary>
        public event PushDataEvent_ToClient_TcpDataArrivalEventHandler PushDataEvent_ToClient_TcpDataArrival
        {
            // Subscribe loop. The order of subscription matters more here than elsewhere, because
            // the last handler to write ReturnCode decides the value the caller sees.
            add
            {
                PushDataEvent_ToClient_TcpDataArrivalEventHandler _PushDataEvent_ToClient_TcpDataArrivalEvent = PushDataEvent_ToClient_TcpDataArrivalEvent;
                PushDataEvent_ToClient_TcpDataArrivalEventHandler _PushDataEvent_ToClient_TcpDataArrivalEvent2;
                while (true)
                {
                    _PushDataEvent_ToClient_TcpDataArrivalEvent2 = _PushDataEvent_ToClient_TcpDataArrivalEvent;
                    // Appending puts value last, so its write to ReturnCode overrides earlier
                    // handlers' writes.
                    PushDataEvent_ToClient_TcpDataArrivalEventHandler value2 = (PushDataEvent_ToClient_TcpDataArrivalEventHandler)Delegate.Combine(_PushDataEvent_ToClient_TcpDataArrivalEvent2, value);
                    // Guarded swap on the client-push field.
                    _PushDataEvent_ToClient_TcpDataArrivalEvent = Interlocked.CompareExchange(ref this.PushDataEvent_ToClient_TcpDataArrivalEvent, value2, _PushDataEvent_ToClient_TcpDataArrivalEvent2);
                    if (_PushDataEvent_ToClient_TcpDataArrivalEvent == _PushDataEvent_ToClient_TcpDataArrivalEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for client-push handlers.
            remove
            {
                PushDataEvent_ToClient_TcpDataArrivalEventHandler _PushDataEvent_ToClient_TcpDataArrivalEvent = PushDataEvent_ToClient_TcpDataArrivalEvent;
                PushDataEvent_ToClient_TcpDataArrivalEventHandler _PushDataEvent_ToClient_TcpDataArrivalEvent2;
                while (true)
                {
                    _PushDataEvent_ToClient_TcpDataArrivalEvent2 = _PushDataEvent_ToClient_TcpDataArrivalEvent;
                    // Removing a handler changes which handler writes ReturnCode last on the next
                    // raise.
                    PushDataEvent_ToClient_TcpDataArrivalEventHandler value2 = (PushDataEvent_ToClient_TcpDataArrivalEventHandler)Delegate.Remove(_PushDataEvent_ToClient_TcpDataArrivalEvent2, value);
                    _PushDataEvent_ToClient_TcpDataArrivalEvent = Interlocked.CompareExchange(ref this.PushDataEvent_ToClient_TcpDataArrivalEvent, value2, _PushDataEvent_ToClient_TcpDataArrivalEvent2);
                    if (_PushDataEvent_ToClient_TcpDataArrivalEvent == _PushDataEvent_ToClient_TcpDataArrivalEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same arguments as the client push without ReturnCode, so handlers here cannot report a
        /// result back to PushDataToDataBase_TriggerServer.
        /// </summary>
        public delegate void PushDataEvent_ToDatabase_TcpDataArrivalEventHandler(int MonitorIndex, TcpCom_Events CommandIndex, double TimeStamp);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PushDataEvent_ToDatabase_TcpDataArrivalEventHandler PushDataEvent_ToDatabase_TcpDataArrivalEvent;
        /// <summary>
        /// Independent of PushDataEvent_ToClient_TcpDataArrival. Each raise method invokes only its
        /// own event.
        /// </summary>
        public event PushDataEvent_ToDatabase_TcpDataArrivalEventHandler PushDataEvent_ToDatabase_TcpDataArrival
        {
            // Subscribe loop for database-push handlers.
            add
            {
                PushDataEvent_ToDatabase_TcpDataArrivalEventHandler _PushDataEvent_ToDatabase_TcpDataArrivalEvent = PushDataEvent_ToDatabase_TcpDataArrivalEvent;
                PushDataEvent_ToDatabase_TcpDataArrivalEventHandler _PushDataEvent_ToDatabase_TcpDataArrivalEvent2;
                while (true)
                {
                    _PushDataEvent_ToDatabase_TcpDataArrivalEvent2 = _PushDataEvent_ToDatabase_TcpDataArrivalEvent;
                    // Combines onto the snapshot; the old list is not modified.
                    PushDataEvent_ToDatabase_TcpDataArrivalEventHandler value2 = (PushDataEvent_ToDatabase_TcpDataArrivalEventHandler)Delegate.Combine(_PushDataEvent_ToDatabase_TcpDataArrivalEvent2, value);
                    // Atomic conditional write and retry signal.
                    _PushDataEvent_ToDatabase_TcpDataArrivalEvent = Interlocked.CompareExchange(ref this.PushDataEvent_ToDatabase_TcpDataArrivalEvent, value2, _PushDataEvent_ToDatabase_TcpDataArrivalEvent2);
                    if (_PushDataEvent_ToDatabase_TcpDataArrivalEvent == _PushDataEvent_ToDatabase_TcpDataArrivalEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for database-push handlers.
            remove
            {
                PushDataEvent_ToDatabase_TcpDataArrivalEventHandler _PushDataEvent_ToDatabase_TcpDataArrivalEvent = PushDataEvent_ToDatabase_TcpDataArrivalEvent;
                PushDataEvent_ToDatabase_TcpDataArrivalEventHandler _PushDataEvent_ToDatabase_TcpDataArrivalEvent2;
                while (true)
                {
                    _PushDataEvent_ToDatabase_TcpDataArrivalEvent2 = _PushDataEvent_ToDatabase_TcpDataArrivalEvent;
                    // Last-occurrence removal; null once no handlers remain.
                    PushDataEvent_ToDatabase_TcpDataArrivalEventHandler value2 = (PushDataEvent_ToDatabase_TcpDataArrivalEventHandler)Delegate.Remove(_PushDataEvent_ToDatabase_TcpDataArrivalEvent2, value);
                    _PushDataEvent_ToDatabase_TcpDataArrivalEvent = Interlocked.CompareExchange(ref this.PushDataEvent_ToDatabase_TcpDataArrivalEvent, value2, _PushDataEvent_ToDatabase_TcpDataArrivalEvent2);
                    if (_PushDataEvent_ToDatabase_TcpDataArrivalEvent == _PushDataEvent_ToDatabase_TcpDataArrivalEvent2)
                    {
                        break;
                    }
                }
            }
        }



        // Server
        private static GlobalEventing _Instance;

        /// <summary>
        /// Private, so code outside the class can get an object only through Instance, and all
        /// subscribers and raisers share the same handler lists.
        /// </summary>
        private GlobalEventing()
        {
        }

        /// <summary>
        /// Suppresses the IDE0090 style suggestion for the new GlobalEventing() expression below;
        /// it has no effect at run time.
        /// </summary>
        [SuppressMessage("Style", "IDE0090:'new(...)' verwenden", Justification = "<Ausstehend>")]
        public static GlobalEventing Instance
        {
            // Creates the object on the first read; once _Instance is set, the getter returns the
            // stored object unchanged.
            get
            {
                // Information.IsNothing from Microsoft.VisualBasic is used here as a null test on
                // the reference field.
                if (Information.IsNothing(_Instance))
                    _Instance = new GlobalEventing();

                return _Instance;
            }
        }

        public void BedarfParametersSet_LEGACY(int MonitorIndex, int Bedarf_Parameters)
        {
            try
            {
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises BedarfEvent_Set with the caller's arguments unchanged.
        /// </summary>
        public void BedarfParametersSet(int MonitorIndex, bool Request_AdcBlk, bool Request_BurstBlk, bool Request_MessageBlk)
        {
            try
            {
                // ?.Invoke reads the field once into a temporary. A concurrent unsubscribe of the
                // last handler between the null test and the call therefore cannot cause a
                // NullReferenceException.
                BedarfEvent_SetEvent?.Invoke(MonitorIndex, Request_AdcBlk, Request_BurstBlk, Request_MessageBlk);
            }
            catch (Exception exc)
            {
                // A handler's exception ends up here, so the caller never sees it. Handlers after
                // the failing one are skipped for this call.
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        public void BedarfParametersReset(int MonitorIndex)
        {
            try
            {
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises Event_Calibration_SandR with the monitor index and parameter as given.
        /// </summary>
        public void Calibration_SandR(int MonitorIndex, int Property_Parameter)
        {
            try
            {
                // With no subscribers this line does nothing and the method returns normally.
                Event_Calibration_SandREvent?.Invoke(MonitorIndex, Property_Parameter);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises Event_OperationMode_Automatic; the monitor index is not part of this call.
        /// </summary>
        public void SetOperationMode_Automatic(int Property_Parameter)
        {
            try
            {
                // Runs the handlers synchronously; this method returns after the last handler or
                // after the first exception.
                Event_OperationMode_AutomaticEvent?.Invoke(Property_Parameter);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }
        /// <summary>
        /// Raises Event_OperationMode_Manual; Property_Parameters here becomes Property_Parameter
        /// in the handler signature.
        /// </summary>
        public void SetOperationMode_Manual(int MonitorIndex, int Property_Parameters)
        {
            try
            {
                // Invokes the snapshot of handlers read at this moment; a handler added during the
                // invocation first runs on a later call.
                Event_OperationMode_ManualEvent?.Invoke(MonitorIndex, Property_Parameters);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises ClientEvent_SelectMonitor_Transfer_Fifo with the three ints forwarded as given.
        /// </summary>
        public void Client_SelectMonitor_Transfer_Fifo(int MonitorIndex, int Fifo_Depth, int AFlag)
        {
            try
            {
                // No subscribers means no effect; the catch below then never runs.
                ClientEvent_SelectMonitor_Transfer_FifoEvent?.Invoke(MonitorIndex, Fifo_Depth, AFlag);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises Event_AlarmCountReset with the given count value.
        /// </summary>
        public void SetAlarmCountReset(int AlarmCount_Parameters)
        {
            try
            {
                // The count is passed by value, so a handler cannot change the caller's variable.
                Event_AlarmCountResetEvent?.Invoke(AlarmCount_Parameters);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises Event_MonitorStatus, which carries no arguments.
        /// </summary>
        public void ShowMonitorStatus()
        {
            try
            {
                // Every subscribed handler runs once per call in subscription order, unless one
                // throws.
                Event_MonitorStatusEvent?.Invoke();
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }


        // Monitor Client

        public void UpdateClient_DoseBlk(int MonitorIndex)
        {
            // Each UpdateClient method below wraps one event invocation in the same try and catch.
            try
            {
                // Raises UpdateEvent_DoseBlk with the monitor index as given.
                UpdateEvent_DoseBlkEvent?.Invoke(MonitorIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }
        /// <summary>
        /// Raises UpdateEvent_BurstBlk; the exception handling matches the dose block method.
        /// </summary>
        public void UpdateClient_BurstBlk(int MonitorIndex)
        {
            try
            {
                // The index reaches handlers unchanged; negative or out-of-range values are not
                // filtered here.
                UpdateEvent_BurstBlkEvent?.Invoke(MonitorIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }
        /// <summary>
        /// Raises UpdateEvent_AdcBlk for the given monitor index.
        /// </summary>
        public void UpdateClient_AdcBlk(int MonitorIndex)
        {
            try
            {
                // Synchronous call; the caller continues only after the ADC handlers return.
                UpdateEvent_AdcBlkEvent?.Invoke(MonitorIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }
        /// <summary>
        /// Raises UpdateEvent_MessageBlk for the given monitor index.
        /// </summary>
        public void UpdateClient_MessageBlk(int MonitorIndex)
        {
            try
            {
                // With no subscribers the method returns without any effect.
                UpdateEvent_MessageBlkEvent?.Invoke(MonitorIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }
        /// <summary>
        /// Raises UpdateEvent_CalibBlk for the given monitor index.
        /// </summary>
        public void UpdateClient_CalibBlk(int MonitorIndex)
        {
            try
            {
                // A handler exception is caught below and does not propagate to the caller.
                UpdateEvent_CalibBlkEvent?.Invoke(MonitorIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }
        /// <summary>
        /// Raises UpdateEvent_IpBlk, not UpdateUI_IPBlockEvent.
        /// </summary>
        public void UpdateClient_IpBlk(int MonitorIndex)
        {
            try
            {
                // Invokes the handler list read at this moment.
                UpdateEvent_IpBlkEvent?.Invoke(MonitorIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }
        /// <summary>
        /// Raises UpdateEvent_LookupTable_EnergyBlk only; the time and all-lookup events are not
        /// raised.
        /// </summary>
        public void UpdateClient_LookupTable_EnergyBlk(int MonitorIndex)
        {
            try
            {
                // Synchronous, in subscription order.
                UpdateEvent_LookupTable_EnergyBlkEvent?.Invoke(MonitorIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }
        /// <summary>
        /// Raises UpdateEvent_LookupTable_TimeBlk only.
        /// </summary>
        public void UpdateClient_LookupTable_TimeBlk(int MonitorIndex)
        {
            try
            {
                // A failing handler stops later time lookup handlers for this call.
                UpdateEvent_LookupTable_TimeBlkEvent?.Invoke(MonitorIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }
        /// <summary>
        /// Raises UpdateEvent_AllLookupBlk; it does not raise the energy or time events as well.
        /// </summary>
        public void UpdateClient_AllLookupsBlk(int MonitorIndex)
        {
            try
            {
                // With no subscribers nothing happens, even though the name suggests several
                // lookups.
                UpdateEvent_AllLookupBlkEvent?.Invoke(MonitorIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        // Monitor Client -> Server

        public void ClientUpdated_BedarfData(int MonitorIndex, TcpCom_Events CommandIndex)
        {
            // Raises UpdateClientBedarfTSEvent with the index and the typed command.
            try
            {
                // The TcpCom_Events value is forwarded as is; the caller is responsible for a
                // meaningful member.
                UpdateClientBedarfTSEventEvent?.Invoke(MonitorIndex, CommandIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        // Server -> Database

        public void PushDataToClient_TcpDataArrived(int MonitorIndex, TcpCom_Events CommandIndex, ref int ReturnCode, double TimeStamp)
        {
            // The try covers the whole invocation, so ReturnCode keeps any writes made by handlers
            // before one threw.
            try
            {
                // ReturnCode is passed by reference through the whole invocation list. Example:
                // the caller passes 0, handler A sets 1, handler B sets 2, and the caller sees 2.
                // With no subscribers the caller's value is unchanged.
                PushDataEvent_ToClient_TcpDataArrivalEvent?.Invoke(MonitorIndex, CommandIndex, ref ReturnCode, TimeStamp);
            }
            catch (Exception exc)
            {
                // On a handler exception the caller still gets ReturnCode as last written, with no
                // separate sign of failure from this method.
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises PushDataEvent_ToDatabase_TcpDataArrival with the index, command and time stamp
        /// unchanged.
        /// </summary>
        public void PushDataToDataBase_TriggerServer(int MonitorIndex, TcpCom_Events CommandIndex, double TimeStamp)
        {
            try
            {
                // TimeStamp is a double passed through untouched; its unit is whatever the caller
                // and handlers agree on.
                PushDataEvent_ToDatabase_TcpDataArrivalEvent?.Invoke(MonitorIndex, CommandIndex, TimeStamp);
            }
            catch (Exception exc)
            {
                // Database handler failures stop here and do not reach the server code that called
                // this method.
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        #region "Serverseitige Events - EVENT - Event"


        // UI-Objekte 

        public delegate void UpdateUI_MesssageListEventEventHandler(int MonitorIndex, double TimeStamp, string MessageText, int Destination);
        /// <summary>
        /// Hides the message list backing field from debugger views; the triple s in its name is
        /// part of the identifier.
        /// </summary>
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_MesssageListEventEventHandler UpdateUI_MesssageListEventEvent;
        /// <summary>
        /// Subscribers must spell UpdateUI_MesssageListEvent with three s; the raise method
        /// UpdateUI_MessageList uses two.
        /// </summary>
        public event UpdateUI_MesssageListEventEventHandler UpdateUI_MesssageListEvent
        {
            // Subscribe loop for message list handlers.
            add
            {
                UpdateUI_MesssageListEventEventHandler _UpdateUI_MesssageListEventEvent = UpdateUI_MesssageListEventEvent;
                UpdateUI_MesssageListEventEventHandler _UpdateUI_MesssageListEventEvent2;
                while (true)
                {
                    _UpdateUI_MesssageListEventEvent2 = _UpdateUI_MesssageListEventEvent;
                    // Appends value to the snapshot of message list handlers.
                    UpdateUI_MesssageListEventEventHandler value2 = (UpdateUI_MesssageListEventEventHandler)Delegate.Combine(_UpdateUI_MesssageListEventEvent2, value);
                    // Guarded swap; retried with the returned list if another thread changed it.
                    _UpdateUI_MesssageListEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_MesssageListEventEvent, value2, _UpdateUI_MesssageListEventEvent2);
                    if (_UpdateUI_MesssageListEventEvent == _UpdateUI_MesssageListEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for message list handlers.
            remove
            {
                UpdateUI_MesssageListEventEventHandler _UpdateUI_MesssageListEventEvent = UpdateUI_MesssageListEventEvent;
                UpdateUI_MesssageListEventEventHandler _UpdateUI_MesssageListEventEvent2;
                while (true)
                {
                    _UpdateUI_MesssageListEventEvent2 = _UpdateUI_MesssageListEventEvent;
                    // Last-occurrence removal; null when no handlers remain.
                    UpdateUI_MesssageListEventEventHandler value2 = (UpdateUI_MesssageListEventEventHandler)Delegate.Remove(_UpdateUI_MesssageListEventEvent2, value);
                    _UpdateUI_MesssageListEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_MesssageListEventEvent, value2, _UpdateUI_MesssageListEventEvent2);
                    if (_UpdateUI_MesssageListEventEvent == _UpdateUI_MesssageListEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards all four arguments unchanged; MessageText may be null and is passed on as null.
        /// </summary>
        public void UpdateUI_MessageList(int MonitorIndex, double TimeStamp, string MessageText, int Destination)
        {
            try
            {
                // Handlers run on the thread that called UpdateUI_MessageList, not necessarily a
                // UI thread.
                UpdateUI_MesssageListEventEvent?.Invoke(MonitorIndex, TimeStamp, MessageText, Destination);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Carries only a time stamp, with no monitor index.
        /// </summary>
        public delegate void UpdateUI_BackupEventEventHandler(double TimeStamp);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_BackupEventEventHandler UpdateUI_BackupEventEvent;
        /// <summary>
        /// Raised by UpdateUI_Backup.
        /// </summary>
        public event UpdateUI_BackupEventEventHandler UpdateUI_BackupEvent
        {
            // Subscribe loop for backup handlers.
            add
            {
                UpdateUI_BackupEventEventHandler _UpdateUI_BackupEventEvent = UpdateUI_BackupEventEvent;
                UpdateUI_BackupEventEventHandler _UpdateUI_BackupEventEvent2;
                while (true)
                {
                    _UpdateUI_BackupEventEvent2 = _UpdateUI_BackupEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_BackupEventEventHandler value2 = (UpdateUI_BackupEventEventHandler)Delegate.Combine(_UpdateUI_BackupEventEvent2, value);
                    // Conditional swap on the backup field.
                    _UpdateUI_BackupEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_BackupEventEvent, value2, _UpdateUI_BackupEventEvent2);
                    if (_UpdateUI_BackupEventEvent == _UpdateUI_BackupEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for backup handlers.
            remove
            {
                UpdateUI_BackupEventEventHandler _UpdateUI_BackupEventEvent = UpdateUI_BackupEventEvent;
                UpdateUI_BackupEventEventHandler _UpdateUI_BackupEventEvent2;
                while (true)
                {
                    _UpdateUI_BackupEventEvent2 = _UpdateUI_BackupEventEvent;
                    // Removes the last matching backup handler.
                    UpdateUI_BackupEventEventHandler value2 = (UpdateUI_BackupEventEventHandler)Delegate.Remove(_UpdateUI_BackupEventEvent2, value);
                    _UpdateUI_BackupEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_BackupEventEvent, value2, _UpdateUI_BackupEventEvent2);
                    if (_UpdateUI_BackupEventEvent == _UpdateUI_BackupEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raises UpdateUI_BackupEvent with the given time stamp.
        /// </summary>
        public void UpdateUI_Backup(double TimeStamp)
        {
            try
            {
                // No subscribers means no effect.
                UpdateUI_BackupEventEvent?.Invoke(TimeStamp);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Ten parameters: monitor index, two strings and seven System.Drawing.Color values. Color
        /// is a struct, so each handler receives its own copies and cannot change the caller's
        /// colors.
        /// </summary>
        public delegate void UpdateUI_FPGA_MonitorStatusEventEventHandler(int MonitorIndex, string MonText, string SpareText, System.Drawing.Color lblMonColor, System.Drawing.Color SqrValidateColor, System.Drawing.Color SqrPermissionColor, System.Drawing.Color SqrEraseColor, System.Drawing.Color SqrWriteColor, System.Drawing.Color SqrValidateWriteColor, System.Drawing.Color SqrRebootColor);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_FPGA_MonitorStatusEventEventHandler UpdateUI_FPGA_MonitorStatusEventEvent;
        /// <summary>
        /// Raised by UpdateUI_FPGA_MonitorStatus; the argument order must match exactly, because
        /// seven parameters share the same Color type and the compiler cannot catch a swapped pair.
        /// </summary>
        public event UpdateUI_FPGA_MonitorStatusEventEventHandler UpdateUI_FPGA_MonitorStatusEvent
        {
            // Subscribe loop for FPGA monitor status handlers.
            add
            {
                UpdateUI_FPGA_MonitorStatusEventEventHandler _UpdateUI_FPGA_MonitorStatusEventEvent = UpdateUI_FPGA_MonitorStatusEventEvent;
                UpdateUI_FPGA_MonitorStatusEventEventHandler _UpdateUI_FPGA_MonitorStatusEventEvent2;
                while (true)
                {
                    _UpdateUI_FPGA_MonitorStatusEventEvent2 = _UpdateUI_FPGA_MonitorStatusEventEvent;
                    // Builds the new list from the snapshot.
                    UpdateUI_FPGA_MonitorStatusEventEventHandler value2 = (UpdateUI_FPGA_MonitorStatusEventEventHandler)Delegate.Combine(_UpdateUI_FPGA_MonitorStatusEventEvent2, value);
                    // Conditional swap; a mismatch sends the loop round again.
                    _UpdateUI_FPGA_MonitorStatusEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_FPGA_MonitorStatusEventEvent, value2, _UpdateUI_FPGA_MonitorStatusEventEvent2);
                    if (_UpdateUI_FPGA_MonitorStatusEventEvent == _UpdateUI_FPGA_MonitorStatusEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for FPGA monitor status handlers.
            remove
            {
                UpdateUI_FPGA_MonitorStatusEventEventHandler _UpdateUI_FPGA_MonitorStatusEventEvent = UpdateUI_FPGA_MonitorStatusEventEvent;
                UpdateUI_FPGA_MonitorStatusEventEventHandler _UpdateUI_FPGA_MonitorStatusEventEvent2;
                while (true)
                {
                    _UpdateUI_FPGA_MonitorStatusEventEvent2 = _UpdateUI_FPGA_MonitorStatusEventEvent;
                    // Removes the last occurrence of value.
                    UpdateUI_FPGA_MonitorStatusEventEventHandler value2 = (UpdateUI_FPGA_MonitorStatusEventEventHandler)Delegate.Remove(_UpdateUI_FPGA_MonitorStatusEventEvent2, value);
                    _UpdateUI_FPGA_MonitorStatusEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_FPGA_MonitorStatusEventEvent, value2, _UpdateUI_FPGA_MonitorStatusEventEvent2);
                    if (_UpdateUI_FPGA_MonitorStatusEventEvent == _UpdateUI_FPGA_MonitorStatusEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Passes all ten arguments straight through, in the same order as the delegate.
        /// </summary>
        public void UpdateUI_FPGA_MonitorStatus(int MonitorIndex, string MonText, string SpareText, System.Drawing.Color lblMonColor, System.Drawing.Color SqrValidateColor, System.Drawing.Color SqrPermissionColor, System.Drawing.Color SqrEraseColor, System.Drawing.Color SqrWriteColor, System.Drawing.Color SqrValidateWriteColor, System.Drawing.Color SqrRebootColor)
        {
            try
            {

                // Invokes the handler list as read at this moment; strings may be null.
                UpdateUI_FPGA_MonitorStatusEventEvent?.Invoke(MonitorIndex, MonText, SpareText, lblMonColor, SqrValidateColor, SqrPermissionColor, SqrEraseColor, SqrWriteColor, SqrValidateWriteColor, SqrRebootColor);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// A text and a color; the color arrives as a copied struct.
        /// </summary>
        public delegate void UpdateUI_WriteLabelEventEventHandler(string LabelText, System.Drawing.Color LabelColor);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_WriteLabelEventEventHandler UpdateUI_WriteLabelEventEvent;
        /// <summary>
        /// Raised by UpdateUI_WriteLabel.
        /// </summary>
        public event UpdateUI_WriteLabelEventEventHandler UpdateUI_WriteLabelEvent
        {
            // Subscribe loop for write label handlers.
            add
            {
                UpdateUI_WriteLabelEventEventHandler _UpdateUI_WriteLabelEventEvent = UpdateUI_WriteLabelEventEvent;
                UpdateUI_WriteLabelEventEventHandler _UpdateUI_WriteLabelEventEvent2;
                while (true)
                {
                    _UpdateUI_WriteLabelEventEvent2 = _UpdateUI_WriteLabelEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_WriteLabelEventEventHandler value2 = (UpdateUI_WriteLabelEventEventHandler)Delegate.Combine(_UpdateUI_WriteLabelEventEvent2, value);
                    // Conditional swap on the write label field.
                    _UpdateUI_WriteLabelEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_WriteLabelEventEvent, value2, _UpdateUI_WriteLabelEventEvent2);
                    if (_UpdateUI_WriteLabelEventEvent == _UpdateUI_WriteLabelEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for write label handlers.
            remove
            {
                UpdateUI_WriteLabelEventEventHandler _UpdateUI_WriteLabelEventEvent = UpdateUI_WriteLabelEventEvent;
                UpdateUI_WriteLabelEventEventHandler _UpdateUI_WriteLabelEventEvent2;
                while (true)
                {
                    _UpdateUI_WriteLabelEventEvent2 = _UpdateUI_WriteLabelEventEvent;
                    // Last-occurrence removal.
                    UpdateUI_WriteLabelEventEventHandler value2 = (UpdateUI_WriteLabelEventEventHandler)Delegate.Remove(_UpdateUI_WriteLabelEventEvent2, value);
                    _UpdateUI_WriteLabelEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_WriteLabelEventEvent, value2, _UpdateUI_WriteLabelEventEvent2);
                    if (_UpdateUI_WriteLabelEventEvent == _UpdateUI_WriteLabelEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the text and color unchanged.
        /// </summary>
        public void UpdateUI_WriteLabel(string LabelText, System.Drawing.Color LabelColor)
        {
            try
            {
                // Handlers run synchronously on the caller's thread.
                UpdateUI_WriteLabelEventEvent?.Invoke(LabelText, LabelColor);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// A single message string for the connection label event.
        /// </summary>
        public delegate void UpdateUI_ConnectionLabelEventEventHandler(string MessageText);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_ConnectionLabelEventEventHandler UpdateUI_ConnectionLabelEventEvent;
        /// <summary>
        /// Raised by UpdateUI_ConnectionLabel; independent of UpdateUI_ProcLabelEvent, which has
        /// the same signature.
        /// </summary>
        public event UpdateUI_ConnectionLabelEventEventHandler UpdateUI_ConnectionLabelEvent
        {
            // Subscribe loop for connection label handlers.
            add
            {
                UpdateUI_ConnectionLabelEventEventHandler _UpdateUI_ConnectionLabelEventEvent = UpdateUI_ConnectionLabelEventEvent;
                UpdateUI_ConnectionLabelEventEventHandler _UpdateUI_ConnectionLabelEventEvent2;
                while (true)
                {
                    _UpdateUI_ConnectionLabelEventEvent2 = _UpdateUI_ConnectionLabelEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_ConnectionLabelEventEventHandler value2 = (UpdateUI_ConnectionLabelEventEventHandler)Delegate.Combine(_UpdateUI_ConnectionLabelEventEvent2, value);
                    // Conditional swap; retries on contention.
                    _UpdateUI_ConnectionLabelEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_ConnectionLabelEventEvent, value2, _UpdateUI_ConnectionLabelEventEvent2);
                    if (_UpdateUI_ConnectionLabelEventEvent == _UpdateUI_ConnectionLabelEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for connection label handlers.
            remove
            {
                UpdateUI_ConnectionLabelEventEventHandler _UpdateUI_ConnectionLabelEventEvent = UpdateUI_ConnectionLabelEventEvent;
                UpdateUI_ConnectionLabelEventEventHandler _UpdateUI_ConnectionLabelEventEvent2;
                while (true)
                {
                    _UpdateUI_ConnectionLabelEventEvent2 = _UpdateUI_ConnectionLabelEventEvent;
                    // Removes the last matching handler.
                    UpdateUI_ConnectionLabelEventEventHandler value2 = (UpdateUI_ConnectionLabelEventEventHandler)Delegate.Remove(_UpdateUI_ConnectionLabelEventEvent2, value);
                    _UpdateUI_ConnectionLabelEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_ConnectionLabelEventEvent, value2, _UpdateUI_ConnectionLabelEventEvent2);
                    if (_UpdateUI_ConnectionLabelEventEvent == _UpdateUI_ConnectionLabelEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards MessageText unchanged; null is passed on as null.
        /// </summary>
        public void UpdateUI_ConnectionLabel(string MessageText)
        {
            try
            {
                // No subscribers means no effect.
                UpdateUI_ConnectionLabelEventEvent?.Invoke(MessageText);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Same single-string signature as the connection label, on a separate handler list.
        /// </summary>
        public delegate void UpdateUI_ProcLabelEventEventHandler(string MessageText);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_ProcLabelEventEventHandler UpdateUI_ProcLabelEventEvent;
        /// <summary>
        /// Raised by UpdateUI_ProcLabel.
        /// </summary>
        public event UpdateUI_ProcLabelEventEventHandler UpdateUI_ProcLabelEvent
        {
            // Subscribe loop for process label handlers.
            add
            {
                UpdateUI_ProcLabelEventEventHandler _UpdateUI_ProcLabelEventEvent = UpdateUI_ProcLabelEventEvent;
                UpdateUI_ProcLabelEventEventHandler _UpdateUI_ProcLabelEventEvent2;
                while (true)
                {
                    _UpdateUI_ProcLabelEventEvent2 = _UpdateUI_ProcLabelEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_ProcLabelEventEventHandler value2 = (UpdateUI_ProcLabelEventEventHandler)Delegate.Combine(_UpdateUI_ProcLabelEventEvent2, value);
                    // Conditional swap on the process label field.
                    _UpdateUI_ProcLabelEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_ProcLabelEventEvent, value2, _UpdateUI_ProcLabelEventEvent2);
                    if (_UpdateUI_ProcLabelEventEvent == _UpdateUI_ProcLabelEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for process label handlers.
            remove
            {
                UpdateUI_ProcLabelEventEventHandler _UpdateUI_ProcLabelEventEvent = UpdateUI_ProcLabelEventEvent;
                UpdateUI_ProcLabelEventEventHandler _UpdateUI_ProcLabelEventEvent2;
                while (true)
                {
                    _UpdateUI_ProcLabelEventEvent2 = _UpdateUI_ProcLabelEventEvent;
                    // Last-occurrence removal.
                    UpdateUI_ProcLabelEventEventHandler value2 = (UpdateUI_ProcLabelEventEventHandler)Delegate.Remove(_UpdateUI_ProcLabelEventEvent2, value);
                    _UpdateUI_ProcLabelEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_ProcLabelEventEvent, value2, _UpdateUI_ProcLabelEventEvent2);
                    if (_UpdateUI_ProcLabelEventEvent == _UpdateUI_ProcLabelEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards MessageText to the process label handlers.
        /// </summary>
        public void UpdateUI_ProcLabel(string MessageText)
        {
            try
            {
                // A handler exception is caught below and stops later handlers.
                UpdateUI_ProcLabelEventEvent?.Invoke(MessageText);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Monitor index and time stamp for the IP block UI event.
        /// </summary>
        public delegate void UpdateUI_IPBlockEventEventHandler(int MonitorIndex, double TimeStamp);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_IPBlockEventEventHandler UpdateUI_IPBlockEventEvent;
        /// <summary>
        /// Raised by UpdateUI_IPBlock, further down the file.
        /// </summary>
        public event UpdateUI_IPBlockEventEventHandler UpdateUI_IPBlockEvent
        {
            // Subscribe loop for IP block UI handlers.
            add
            {
                UpdateUI_IPBlockEventEventHandler _UpdateUI_IPBlockEventEvent = UpdateUI_IPBlockEventEvent;
                UpdateUI_IPBlockEventEventHandler _UpdateUI_IPBlockEventEvent2;
                while (true)
                {
                    _UpdateUI_IPBlockEventEvent2 = _UpdateUI_IPBlockEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_IPBlockEventEventHandler value2 = (UpdateUI_IPBlockEventEventHandler)Delegate.Combine(_UpdateUI_IPBlockEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_IPBlockEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_IPBlockEventEvent, value2, _UpdateUI_IPBlockEventEvent2);
                    if (_UpdateUI_IPBlockEventEvent == _UpdateUI_IPBlockEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for IP block UI handlers.
            remove
            {
                UpdateUI_IPBlockEventEventHandler _UpdateUI_IPBlockEventEvent = UpdateUI_IPBlockEventEvent;
                UpdateUI_IPBlockEventEventHandler _UpdateUI_IPBlockEventEvent2;
                while (true)
                {
                    _UpdateUI_IPBlockEventEvent2 = _UpdateUI_IPBlockEventEvent;
                    // Removes the last matching handler.
                    UpdateUI_IPBlockEventEventHandler value2 = (UpdateUI_IPBlockEventEventHandler)Delegate.Remove(_UpdateUI_IPBlockEventEvent2, value);
                    _UpdateUI_IPBlockEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_IPBlockEventEvent, value2, _UpdateUI_IPBlockEventEvent2);
                    if (_UpdateUI_IPBlockEventEvent == _UpdateUI_IPBlockEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Monitor index and time stamp for the lookup table UI event.
        /// </summary>
        public delegate void UpdateUI_LookupTableEventEventHandler(int MonitorIndex, double TimeStamp);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_LookupTableEventEventHandler UpdateUI_LookupTableEventEvent;
        /// <summary>
        /// Raised by UpdateUI_LookupTable.
        /// </summary>
        public event UpdateUI_LookupTableEventEventHandler UpdateUI_LookupTableEvent
        {
            // Subscribe loop for lookup table UI handlers.
            add
            {
                UpdateUI_LookupTableEventEventHandler _UpdateUI_LookupTableEventEvent = UpdateUI_LookupTableEventEvent;
                UpdateUI_LookupTableEventEventHandler _UpdateUI_LookupTableEventEvent2;
                while (true)
                {
                    _UpdateUI_LookupTableEventEvent2 = _UpdateUI_LookupTableEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_LookupTableEventEventHandler value2 = (UpdateUI_LookupTableEventEventHandler)Delegate.Combine(_UpdateUI_LookupTableEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_LookupTableEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_LookupTableEventEvent, value2, _UpdateUI_LookupTableEventEvent2);
                    if (_UpdateUI_LookupTableEventEvent == _UpdateUI_LookupTableEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for lookup table UI handlers.
            remove
            {
                UpdateUI_LookupTableEventEventHandler _UpdateUI_LookupTableEventEvent = UpdateUI_LookupTableEventEvent;
                UpdateUI_LookupTableEventEventHandler _UpdateUI_LookupTableEventEvent2;
                while (true)
                {
                    _UpdateUI_LookupTableEventEvent2 = _UpdateUI_LookupTableEventEvent;
                    // Last-occurrence removal.
                    UpdateUI_LookupTableEventEventHandler value2 = (UpdateUI_LookupTableEventEventHandler)Delegate.Remove(_UpdateUI_LookupTableEventEvent2, value);
                    _UpdateUI_LookupTableEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_LookupTableEventEvent, value2, _UpdateUI_LookupTableEventEvent2);
                    if (_UpdateUI_LookupTableEventEvent == _UpdateUI_LookupTableEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Takes a typed TcpCom_Events, although the raise method UpdateUI_ChannelBlock accepts a
        /// plain int and casts it.
        /// </summary>
        public delegate void UpdateUI_ChannelEventEventHandler(int MonitorIndex, TcpCom_Events CommandIndex, double TimeStamp);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_ChannelEventEventHandler UpdateUI_ChannelEventEvent;
        /// <summary>
        /// Raised by UpdateUI_ChannelBlock.
        /// </summary>
        public event UpdateUI_ChannelEventEventHandler UpdateUI_ChannelEvent
        {
            // Subscribe loop for channel handlers.
            add
            {
                UpdateUI_ChannelEventEventHandler _UpdateUI_ChannelEventEvent = UpdateUI_ChannelEventEvent;
                UpdateUI_ChannelEventEventHandler _UpdateUI_ChannelEventEvent2;
                while (true)
                {
                    _UpdateUI_ChannelEventEvent2 = _UpdateUI_ChannelEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_ChannelEventEventHandler value2 = (UpdateUI_ChannelEventEventHandler)Delegate.Combine(_UpdateUI_ChannelEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_ChannelEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_ChannelEventEvent, value2, _UpdateUI_ChannelEventEvent2);
                    if (_UpdateUI_ChannelEventEvent == _UpdateUI_ChannelEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for channel handlers.
            remove
            {
                UpdateUI_ChannelEventEventHandler _UpdateUI_ChannelEventEvent = UpdateUI_ChannelEventEvent;
                UpdateUI_ChannelEventEventHandler _UpdateUI_ChannelEventEvent2;
                while (true)
                {
                    _UpdateUI_ChannelEventEvent2 = _UpdateUI_ChannelEventEvent;
                    // Removes the last matching handler.
                    UpdateUI_ChannelEventEventHandler value2 = (UpdateUI_ChannelEventEventHandler)Delegate.Remove(_UpdateUI_ChannelEventEvent2, value);
                    _UpdateUI_ChannelEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_ChannelEventEvent, value2, _UpdateUI_ChannelEventEvent2);
                    if (_UpdateUI_ChannelEventEvent == _UpdateUI_ChannelEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Monitor index and time stamp for the start connection event.
        /// </summary>
        public delegate void UpdateUI_StartConnectionEventEventHandler(int MonitorIndex, double TimeStamp);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_StartConnectionEventEventHandler UpdateUI_StartConnectionEventEvent;
        /// <summary>
        /// Raised by UpdateUI_StartConnection.
        /// </summary>
        public event UpdateUI_StartConnectionEventEventHandler UpdateUI_StartConnectionEvent
        {
            // Subscribe loop for start connection handlers.
            add
            {
                UpdateUI_StartConnectionEventEventHandler _UpdateUI_StartConnectionEventEvent = UpdateUI_StartConnectionEventEvent;
                UpdateUI_StartConnectionEventEventHandler _UpdateUI_StartConnectionEventEvent2;
                while (true)
                {
                    _UpdateUI_StartConnectionEventEvent2 = _UpdateUI_StartConnectionEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_StartConnectionEventEventHandler value2 = (UpdateUI_StartConnectionEventEventHandler)Delegate.Combine(_UpdateUI_StartConnectionEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_StartConnectionEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_StartConnectionEventEvent, value2, _UpdateUI_StartConnectionEventEvent2);
                    if (_UpdateUI_StartConnectionEventEvent == _UpdateUI_StartConnectionEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for start connection handlers.
            remove
            {
                UpdateUI_StartConnectionEventEventHandler _UpdateUI_StartConnectionEventEvent = UpdateUI_StartConnectionEventEvent;
                UpdateUI_StartConnectionEventEventHandler _UpdateUI_StartConnectionEventEvent2;
                while (true)
                {
                    _UpdateUI_StartConnectionEventEvent2 = _UpdateUI_StartConnectionEventEvent;
                    // Last-occurrence removal.
                    UpdateUI_StartConnectionEventEventHandler value2 = (UpdateUI_StartConnectionEventEventHandler)Delegate.Remove(_UpdateUI_StartConnectionEventEvent2, value);
                    _UpdateUI_StartConnectionEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_StartConnectionEventEvent, value2, _UpdateUI_StartConnectionEventEvent2);
                    if (_UpdateUI_StartConnectionEventEvent == _UpdateUI_StartConnectionEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Typed command parameter; UpdateUI_Config converts an int into it.
        /// </summary>
        public delegate void UpdateUI_ConfigEventEventHandler(int MonitorIndex, TcpCom_Events CommandIndex, double TimeStamp);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_ConfigEventEventHandler UpdateUI_ConfigEventEvent;
        /// <summary>
        /// Raised by UpdateUI_Config.
        /// </summary>
        public event UpdateUI_ConfigEventEventHandler UpdateUI_ConfigEvent
        {
            // Subscribe loop for config handlers.
            add
            {
                UpdateUI_ConfigEventEventHandler _UpdateUI_ConfigEventEvent = UpdateUI_ConfigEventEvent;
                UpdateUI_ConfigEventEventHandler _UpdateUI_ConfigEventEvent2;
                while (true)
                {
                    _UpdateUI_ConfigEventEvent2 = _UpdateUI_ConfigEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_ConfigEventEventHandler value2 = (UpdateUI_ConfigEventEventHandler)Delegate.Combine(_UpdateUI_ConfigEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_ConfigEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_ConfigEventEvent, value2, _UpdateUI_ConfigEventEvent2);
                    if (_UpdateUI_ConfigEventEvent == _UpdateUI_ConfigEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for config handlers.
            remove
            {
                UpdateUI_ConfigEventEventHandler _UpdateUI_ConfigEventEvent = UpdateUI_ConfigEventEvent;
                UpdateUI_ConfigEventEventHandler _UpdateUI_ConfigEventEvent2;
                while (true)
                {
                    _UpdateUI_ConfigEventEvent2 = _UpdateUI_ConfigEventEvent;
                    // Removes the last matching handler.
                    UpdateUI_ConfigEventEventHandler value2 = (UpdateUI_ConfigEventEventHandler)Delegate.Remove(_UpdateUI_ConfigEventEvent2, value);
                    _UpdateUI_ConfigEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_ConfigEventEvent, value2, _UpdateUI_ConfigEventEvent2);
                    if (_UpdateUI_ConfigEventEvent == _UpdateUI_ConfigEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Typed command parameter; UpdateUI_Calibration converts an int into it.
        /// </summary>
        public delegate void UpdateUI_CalibrationEventEventHandler(int MonitorIndex, TcpCom_Events CommandIndex, double TimeStamp);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_CalibrationEventEventHandler UpdateUI_CalibrationEventEvent;
        /// <summary>
        /// Raised by UpdateUI_Calibration; separate from the calibration events in the monitor
        /// client group.
        /// </summary>
        public event UpdateUI_CalibrationEventEventHandler UpdateUI_CalibrationEvent
        {
            // Subscribe loop for calibration UI handlers.
            add
            {
                UpdateUI_CalibrationEventEventHandler _UpdateUI_CalibrationEventEvent = UpdateUI_CalibrationEventEvent;
                UpdateUI_CalibrationEventEventHandler _UpdateUI_CalibrationEventEvent2;
                while (true)
                {
                    _UpdateUI_CalibrationEventEvent2 = _UpdateUI_CalibrationEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_CalibrationEventEventHandler value2 = (UpdateUI_CalibrationEventEventHandler)Delegate.Combine(_UpdateUI_CalibrationEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_CalibrationEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_CalibrationEventEvent, value2, _UpdateUI_CalibrationEventEvent2);
                    if (_UpdateUI_CalibrationEventEvent == _UpdateUI_CalibrationEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for calibration UI handlers.
            remove
            {
                UpdateUI_CalibrationEventEventHandler _UpdateUI_CalibrationEventEvent = UpdateUI_CalibrationEventEvent;
                UpdateUI_CalibrationEventEventHandler _UpdateUI_CalibrationEventEvent2;
                while (true)
                {
                    _UpdateUI_CalibrationEventEvent2 = _UpdateUI_CalibrationEventEvent;
                    // Last-occurrence removal.
                    UpdateUI_CalibrationEventEventHandler value2 = (UpdateUI_CalibrationEventEventHandler)Delegate.Remove(_UpdateUI_CalibrationEventEvent2, value);
                    _UpdateUI_CalibrationEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_CalibrationEventEvent, value2, _UpdateUI_CalibrationEventEvent2);
                    if (_UpdateUI_CalibrationEventEvent == _UpdateUI_CalibrationEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Monitor index and time stamp for the dose result event.
        /// </summary>
        public delegate void UpdateUI_DoseResultEventEventHandler(int MonitorIndex, double TimeStamp);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_DoseResultEventEventHandler UpdateUI_DoseResultEventEvent;
        /// <summary>
        /// Raised by UpdateUI_DoseResult.
        /// </summary>
        public event UpdateUI_DoseResultEventEventHandler UpdateUI_DoseResultEvent
        {
            // Subscribe loop for dose result handlers.
            add
            {
                UpdateUI_DoseResultEventEventHandler _UpdateUI_DoseResultEventEvent = UpdateUI_DoseResultEventEvent;
                UpdateUI_DoseResultEventEventHandler _UpdateUI_DoseResultEventEvent2;
                while (true)
                {
                    _UpdateUI_DoseResultEventEvent2 = _UpdateUI_DoseResultEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_DoseResultEventEventHandler value2 = (UpdateUI_DoseResultEventEventHandler)Delegate.Combine(_UpdateUI_DoseResultEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_DoseResultEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_DoseResultEventEvent, value2, _UpdateUI_DoseResultEventEvent2);
                    if (_UpdateUI_DoseResultEventEvent == _UpdateUI_DoseResultEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for dose result handlers.
            remove
            {
                UpdateUI_DoseResultEventEventHandler _UpdateUI_DoseResultEventEvent = UpdateUI_DoseResultEventEvent;
                UpdateUI_DoseResultEventEventHandler _UpdateUI_DoseResultEventEvent2;
                while (true)
                {
                    _UpdateUI_DoseResultEventEvent2 = _UpdateUI_DoseResultEventEvent;
                    // Removes the last matching handler.
                    UpdateUI_DoseResultEventEventHandler value2 = (UpdateUI_DoseResultEventEventHandler)Delegate.Remove(_UpdateUI_DoseResultEventEvent2, value);
                    _UpdateUI_DoseResultEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_DoseResultEventEvent, value2, _UpdateUI_DoseResultEventEvent2);
                    if (_UpdateUI_DoseResultEventEvent == _UpdateUI_DoseResultEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        // Filewriter (Serverseitig)

        public delegate void UpdateLogfileEventEventHandler(string MessageText, double TimeStamp);
        /// <summary>
        /// Hides the log file backing field; UpdateLogFile is its only raiser here.
        /// </summary>
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateLogfileEventEventHandler UpdateLogfileEventEvent;
        /// <summary>
        /// The argument order is text first, then time stamp, the reverse of most UI events here.
        /// </summary>
        public event UpdateLogfileEventEventHandler UpdateLogfileEvent
        {
            // Subscribe loop for log file handlers.
            add
            {
                UpdateLogfileEventEventHandler _UpdateLogfileEventEvent = UpdateLogfileEventEvent;
                UpdateLogfileEventEventHandler _UpdateLogfileEventEvent2;
                while (true)
                {
                    _UpdateLogfileEventEvent2 = _UpdateLogfileEventEvent;
                    // Appends value to the snapshot list.
                    UpdateLogfileEventEventHandler value2 = (UpdateLogfileEventEventHandler)Delegate.Combine(_UpdateLogfileEventEvent2, value);
                    // Conditional swap.
                    _UpdateLogfileEventEvent = Interlocked.CompareExchange(ref this.UpdateLogfileEventEvent, value2, _UpdateLogfileEventEvent2);
                    if (_UpdateLogfileEventEvent == _UpdateLogfileEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for log file handlers.
            remove
            {
                UpdateLogfileEventEventHandler _UpdateLogfileEventEvent = UpdateLogfileEventEvent;
                UpdateLogfileEventEventHandler _UpdateLogfileEventEvent2;
                while (true)
                {
                    _UpdateLogfileEventEvent2 = _UpdateLogfileEventEvent;
                    // Last-occurrence removal.
                    UpdateLogfileEventEventHandler value2 = (UpdateLogfileEventEventHandler)Delegate.Remove(_UpdateLogfileEventEvent2, value);
                    _UpdateLogfileEventEvent = Interlocked.CompareExchange(ref this.UpdateLogfileEventEvent, value2, _UpdateLogfileEventEvent2);
                    if (_UpdateLogfileEventEvent == _UpdateLogfileEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The method name uses LogFile while the event uses Logfile; both refer to the same
        /// handler list.
        /// </summary>
        public void UpdateLogFile(string MessageText, double TimeStamp)
        {
            try
            {
                // Handlers run synchronously, so any file work they do delays this caller.
                UpdateLogfileEventEvent?.Invoke(MessageText, TimeStamp);
            }
            catch (Exception exc)
            {
                // A failing log handler is reported through FensavanUtils.AddExceptionToList
                // rather than thrown.
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        //Serverseitige CommandError Handling
        public delegate void UpdateUI_SocketErrorEventEventHandler(int MonitorIndex);
        /// <summary>
        /// Hides the socket error backing field.
        /// </summary>
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_SocketErrorEventEventHandler UpdateUI_SocketErrorEventEvent;
        /// <summary>
        /// Carries only the monitor index; raised by UpdateUI_SocketError.
        /// </summary>
        public event UpdateUI_SocketErrorEventEventHandler UpdateUI_SocketErrorEvent
        {
            // Subscribe loop for socket error handlers.
            add
            {
                UpdateUI_SocketErrorEventEventHandler _UpdateUI_SocketErrorEventEvent = UpdateUI_SocketErrorEventEvent;
                UpdateUI_SocketErrorEventEventHandler _UpdateUI_SocketErrorEventEvent2;
                while (true)
                {
                    _UpdateUI_SocketErrorEventEvent2 = _UpdateUI_SocketErrorEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_SocketErrorEventEventHandler value2 = (UpdateUI_SocketErrorEventEventHandler)Delegate.Combine(_UpdateUI_SocketErrorEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_SocketErrorEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_SocketErrorEventEvent, value2, _UpdateUI_SocketErrorEventEvent2);
                    if (_UpdateUI_SocketErrorEventEvent == _UpdateUI_SocketErrorEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for socket error handlers.
            remove
            {
                UpdateUI_SocketErrorEventEventHandler _UpdateUI_SocketErrorEventEvent = UpdateUI_SocketErrorEventEvent;
                UpdateUI_SocketErrorEventEventHandler _UpdateUI_SocketErrorEventEvent2;
                while (true)
                {
                    _UpdateUI_SocketErrorEventEvent2 = _UpdateUI_SocketErrorEventEvent;
                    // Removes the last matching handler.
                    UpdateUI_SocketErrorEventEventHandler value2 = (UpdateUI_SocketErrorEventEventHandler)Delegate.Remove(_UpdateUI_SocketErrorEventEvent2, value);
                    _UpdateUI_SocketErrorEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_SocketErrorEventEvent, value2, _UpdateUI_SocketErrorEventEvent2);
                    if (_UpdateUI_SocketErrorEventEvent == _UpdateUI_SocketErrorEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// CommandIndex is a plain int here, not TcpCom_Events, and UpdateUI_AccessDenied passes it
        /// without conversion.
        /// </summary>
        public delegate void UpdateUI_AccessDeniedEventEventHandler(int MonitorIndex, int CommandIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_AccessDeniedEventEventHandler UpdateUI_AccessDeniedEventEvent;
        /// <summary>
        /// Raised by UpdateUI_AccessDenied.
        /// </summary>
        public event UpdateUI_AccessDeniedEventEventHandler UpdateUI_AccessDeniedEvent
        {
            // Subscribe loop for access denied handlers.
            add
            {
                UpdateUI_AccessDeniedEventEventHandler _UpdateUI_AccessDeniedEventEvent = UpdateUI_AccessDeniedEventEvent;
                UpdateUI_AccessDeniedEventEventHandler _UpdateUI_AccessDeniedEventEvent2;
                while (true)
                {
                    _UpdateUI_AccessDeniedEventEvent2 = _UpdateUI_AccessDeniedEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_AccessDeniedEventEventHandler value2 = (UpdateUI_AccessDeniedEventEventHandler)Delegate.Combine(_UpdateUI_AccessDeniedEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_AccessDeniedEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_AccessDeniedEventEvent, value2, _UpdateUI_AccessDeniedEventEvent2);
                    if (_UpdateUI_AccessDeniedEventEvent == _UpdateUI_AccessDeniedEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for access denied handlers.
            remove
            {
                UpdateUI_AccessDeniedEventEventHandler _UpdateUI_AccessDeniedEventEvent = UpdateUI_AccessDeniedEventEvent;
                UpdateUI_AccessDeniedEventEventHandler _UpdateUI_AccessDeniedEventEvent2;
                while (true)
                {
                    _UpdateUI_AccessDeniedEventEvent2 = _UpdateUI_AccessDeniedEventEvent;
                    // Last-occurrence removal.
                    UpdateUI_AccessDeniedEventEventHandler value2 = (UpdateUI_AccessDeniedEventEventHandler)Delegate.Remove(_UpdateUI_AccessDeniedEventEvent2, value);
                    _UpdateUI_AccessDeniedEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_AccessDeniedEventEvent, value2, _UpdateUI_AccessDeniedEventEvent2);
                    if (_UpdateUI_AccessDeniedEventEvent == _UpdateUI_AccessDeniedEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Plain int CommandIndex, passed unchanged by UpdateUI_CommandError.
        /// </summary>
        public delegate void UpdateUI_CommandErrorEventEventHandler(int MonitorIndex, int CommandIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_CommandErrorEventEventHandler UpdateUI_CommandErrorEventEvent;
        /// <summary>
        /// Raised by UpdateUI_CommandError.
        /// </summary>
        public event UpdateUI_CommandErrorEventEventHandler UpdateUI_CommandErrorEvent
        {
            // Subscribe loop for command error handlers.
            add
            {
                UpdateUI_CommandErrorEventEventHandler _UpdateUI_CommandErrorEventEvent = UpdateUI_CommandErrorEventEvent;
                UpdateUI_CommandErrorEventEventHandler _UpdateUI_CommandErrorEventEvent2;
                while (true)
                {
                    _UpdateUI_CommandErrorEventEvent2 = _UpdateUI_CommandErrorEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_CommandErrorEventEventHandler value2 = (UpdateUI_CommandErrorEventEventHandler)Delegate.Combine(_UpdateUI_CommandErrorEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_CommandErrorEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_CommandErrorEventEvent, value2, _UpdateUI_CommandErrorEventEvent2);
                    if (_UpdateUI_CommandErrorEventEvent == _UpdateUI_CommandErrorEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for command error handlers.
            remove
            {
                UpdateUI_CommandErrorEventEventHandler _UpdateUI_CommandErrorEventEvent = UpdateUI_CommandErrorEventEvent;
                UpdateUI_CommandErrorEventEventHandler _UpdateUI_CommandErrorEventEvent2;
                while (true)
                {
                    _UpdateUI_CommandErrorEventEvent2 = _UpdateUI_CommandErrorEventEvent;
                    // Removes the last matching handler.
                    UpdateUI_CommandErrorEventEventHandler value2 = (UpdateUI_CommandErrorEventEventHandler)Delegate.Remove(_UpdateUI_CommandErrorEventEvent2, value);
                    _UpdateUI_CommandErrorEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_CommandErrorEventEvent, value2, _UpdateUI_CommandErrorEventEvent2);
                    if (_UpdateUI_CommandErrorEventEvent == _UpdateUI_CommandErrorEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only a CommandIndex int, with no monitor index.
        /// </summary>
        public delegate void UpdateUI_EEPROMEventEventHandler(int CommandIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_EEPROMEventEventHandler UpdateUI_EEPROMEventEvent;
        /// <summary>
        /// Raised by UpdateUI_EEPROM.
        /// </summary>
        public event UpdateUI_EEPROMEventEventHandler UpdateUI_EEPROMEvent
        {
            // Subscribe loop for EEPROM handlers.
            add
            {
                UpdateUI_EEPROMEventEventHandler _UpdateUI_EEPROMEventEvent = UpdateUI_EEPROMEventEvent;
                UpdateUI_EEPROMEventEventHandler _UpdateUI_EEPROMEventEvent2;
                while (true)
                {
                    _UpdateUI_EEPROMEventEvent2 = _UpdateUI_EEPROMEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_EEPROMEventEventHandler value2 = (UpdateUI_EEPROMEventEventHandler)Delegate.Combine(_UpdateUI_EEPROMEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_EEPROMEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_EEPROMEventEvent, value2, _UpdateUI_EEPROMEventEvent2);
                    if (_UpdateUI_EEPROMEventEvent == _UpdateUI_EEPROMEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for EEPROM handlers.
            remove
            {
                UpdateUI_EEPROMEventEventHandler _UpdateUI_EEPROMEventEvent = UpdateUI_EEPROMEventEvent;
                UpdateUI_EEPROMEventEventHandler _UpdateUI_EEPROMEventEvent2;
                while (true)
                {
                    _UpdateUI_EEPROMEventEvent2 = _UpdateUI_EEPROMEventEvent;
                    // Last-occurrence removal.
                    UpdateUI_EEPROMEventEventHandler value2 = (UpdateUI_EEPROMEventEventHandler)Delegate.Remove(_UpdateUI_EEPROMEventEvent2, value);
                    _UpdateUI_EEPROMEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_EEPROMEventEvent, value2, _UpdateUI_EEPROMEventEvent2);
                    if (_UpdateUI_EEPROMEventEvent == _UpdateUI_EEPROMEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raises UpdateUI_SocketErrorEvent with the monitor index.
        /// </summary>
        public void UpdateUI_SocketError(int MonitorIndex)
        {
            try
            {
                // No subscribers means no effect.
                UpdateUI_SocketErrorEventEvent?.Invoke(MonitorIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises UpdateUI_CommandErrorEvent; CommandIndex stays an int.
        /// </summary>
        public void UpdateUI_CommandError(int MonitorIndex, int CommandIndex)
        {
            try
            {
                // Handlers receive both ints exactly as passed.
                UpdateUI_CommandErrorEventEvent?.Invoke(MonitorIndex, CommandIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises UpdateUI_AccessDeniedEvent; CommandIndex stays an int.
        /// </summary>
        public void UpdateUI_AccessDenied(int MonitorIndex, int CommandIndex)
        {
            try
            {
                // Synchronous; the caller resumes after the handlers finish or one throws.
                UpdateUI_AccessDeniedEventEvent?.Invoke(MonitorIndex, CommandIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Accepts CommandIndex as an int and converts it for the typed config event.
        /// </summary>
        public void UpdateUI_Config(int MonitorIndex, int CommandIndex, double TimeStamp)
        {
            try
            {
                // The cast performs no range check. Example: 8 arrives as CALIB_BLK, while 40
                // arrives as an unnamed TcpCom_Events value of 40.
                UpdateUI_ConfigEventEvent?.Invoke(MonitorIndex, (TcpCom_Events)CommandIndex, TimeStamp);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises UpdateUI_IPBlockEvent with the index and time stamp.
        /// </summary>
        public void UpdateUI_IPBlock(int MonitorIndex, double TimeStamp)
        {
            try
            {
                // No subscribers means no effect.
                UpdateUI_IPBlockEventEvent?.Invoke(MonitorIndex, TimeStamp);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Accepts an int command and converts it for the typed channel event.
        /// </summary>
        public void UpdateUI_ChannelBlock(int MonitorIndex, int CommandIndex, double TimeStamp)
        {
            try
            {
                // Unchecked cast; 6 arrives as ADCCHANNEL_BLK, and an undefined number passes
                // through as is.
                UpdateUI_ChannelEventEvent?.Invoke(MonitorIndex, (TcpCom_Events)CommandIndex, TimeStamp);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises UpdateUI_LookupTableEvent with the index and time stamp.
        /// </summary>
        public void UpdateUI_LookupTable(int MonitorIndex, double TimeStamp)
        {
            try
            {
                // Handlers run in subscription order.
                UpdateUI_LookupTableEventEvent?.Invoke(MonitorIndex, TimeStamp);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Accepts an int command and converts it for the typed calibration UI event.
        /// </summary>
        public void UpdateUI_Calibration(int MonitorIndex, int CommandIndex, double TimeStamp)
        {
            try
            {
                // Unchecked cast; 15 arrives as CALIB_BLK_SECTOR_READ.
                UpdateUI_CalibrationEventEvent?.Invoke(MonitorIndex, (TcpCom_Events)CommandIndex, TimeStamp);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises UpdateUI_StartConnectionEvent with the index and time stamp.
        /// </summary>
        public void UpdateUI_StartConnection(int MonitorIndex, double TimeStamp)
        {
            try
            {
                // No subscribers means no effect.
                UpdateUI_StartConnectionEventEvent?.Invoke(MonitorIndex, TimeStamp);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises UpdateUI_DoseResultEvent with the index and time stamp.
        /// </summary>
        public void UpdateUI_DoseResult(int MonitorIndex, double TimeStamp)
        {
            try
            {
                // Synchronous on the caller's thread.
                UpdateUI_DoseResultEventEvent?.Invoke(MonitorIndex, TimeStamp);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Raises UpdateUI_EEPROMEvent; CommandIndex stays an int.
        /// </summary>
        public void UpdateUI_EEPROM(int CommandIndex)
        {
            try
            {
                // No conversion to TcpCom_Events happens here, unlike UpdateUI_Config.
                UpdateUI_EEPROMEventEvent?.Invoke(CommandIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Monitor index, an int command and the tooltip text.
        /// </summary>
        public delegate void UpdateUI_FPGAToolTipEventEventHandler(int MonitorIndex, int CommandIndex, string MessageText);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_FPGAToolTipEventEventHandler UpdateUI_FPGAToolTipEventEvent;
        /// <summary>
        /// Raised by UpdateUI_FPGAToolTip.
        /// </summary>
        public event UpdateUI_FPGAToolTipEventEventHandler UpdateUI_FPGAToolTipEvent
        {
            // Subscribe loop for tooltip handlers.
            add
            {
                UpdateUI_FPGAToolTipEventEventHandler _UpdateUI_FPGAToolTipEventEvent = UpdateUI_FPGAToolTipEventEvent;
                UpdateUI_FPGAToolTipEventEventHandler _UpdateUI_FPGAToolTipEventEvent2;
                while (true)
                {
                    _UpdateUI_FPGAToolTipEventEvent2 = _UpdateUI_FPGAToolTipEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_FPGAToolTipEventEventHandler value2 = (UpdateUI_FPGAToolTipEventEventHandler)Delegate.Combine(_UpdateUI_FPGAToolTipEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_FPGAToolTipEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_FPGAToolTipEventEvent, value2, _UpdateUI_FPGAToolTipEventEvent2);
                    if (_UpdateUI_FPGAToolTipEventEvent == _UpdateUI_FPGAToolTipEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for tooltip handlers.
            remove
            {
                UpdateUI_FPGAToolTipEventEventHandler _UpdateUI_FPGAToolTipEventEvent = UpdateUI_FPGAToolTipEventEvent;
                UpdateUI_FPGAToolTipEventEventHandler _UpdateUI_FPGAToolTipEventEvent2;
                while (true)
                {
                    _UpdateUI_FPGAToolTipEventEvent2 = _UpdateUI_FPGAToolTipEventEvent;
                    // Last-occurrence removal.
                    UpdateUI_FPGAToolTipEventEventHandler value2 = (UpdateUI_FPGAToolTipEventEventHandler)Delegate.Remove(_UpdateUI_FPGAToolTipEventEvent2, value);
                    _UpdateUI_FPGAToolTipEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_FPGAToolTipEventEvent, value2, _UpdateUI_FPGAToolTipEventEvent2);
                    if (_UpdateUI_FPGAToolTipEventEvent == _UpdateUI_FPGAToolTipEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Unlike its neighbours, the catch discards the exception without passing it to
        /// FensavanUtils.AddExceptionToList. A failing tooltip handler therefore leaves no record
        /// here, and it still stops later handlers.
        /// </summary>
        public void UpdateUI_FPGAToolTip(int MonitorIndex, int CommandIndex, string MessageText)
        {
            try
            {
                // Forwards all three arguments unchanged.
                UpdateUI_FPGAToolTipEventEvent?.Invoke(MonitorIndex, CommandIndex, MessageText);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only the monitor index, raised by FPGA_SaveWriteFile.
        /// </summary>
        public delegate void FPGA_SaveWriteFileEventEventHandler(int MonitorIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FPGA_SaveWriteFileEventEventHandler FPGA_SaveWriteFileEventEvent;
        /// <summary>
        /// Handlers run synchronously, so any file writing they do blocks the caller of
        /// FPGA_SaveWriteFile.
        /// </summary>
        public event FPGA_SaveWriteFileEventEventHandler FPGA_SaveWriteFileEvent
        {
            // Subscribe loop for save write file handlers.
            add
            {
                FPGA_SaveWriteFileEventEventHandler _FPGA_SaveWriteFileEventEvent = FPGA_SaveWriteFileEventEvent;
                FPGA_SaveWriteFileEventEventHandler _FPGA_SaveWriteFileEventEvent2;
                while (true)
                {
                    _FPGA_SaveWriteFileEventEvent2 = _FPGA_SaveWriteFileEventEvent;
                    // Appends value to the snapshot list.
                    FPGA_SaveWriteFileEventEventHandler value2 = (FPGA_SaveWriteFileEventEventHandler)Delegate.Combine(_FPGA_SaveWriteFileEventEvent2, value);
                    // Conditional swap.
                    _FPGA_SaveWriteFileEventEvent = Interlocked.CompareExchange(ref this.FPGA_SaveWriteFileEventEvent, value2, _FPGA_SaveWriteFileEventEvent2);
                    if (_FPGA_SaveWriteFileEventEvent == _FPGA_SaveWriteFileEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for save write file handlers.
            remove
            {
                FPGA_SaveWriteFileEventEventHandler _FPGA_SaveWriteFileEventEvent = FPGA_SaveWriteFileEventEvent;
                FPGA_SaveWriteFileEventEventHandler _FPGA_SaveWriteFileEventEvent2;
                while (true)
                {
                    _FPGA_SaveWriteFileEventEvent2 = _FPGA_SaveWriteFileEventEvent;
                    // Removes the last matching handler.
                    FPGA_SaveWriteFileEventEventHandler value2 = (FPGA_SaveWriteFileEventEventHandler)Delegate.Remove(_FPGA_SaveWriteFileEventEvent2, value);
                    _FPGA_SaveWriteFileEventEvent = Interlocked.CompareExchange(ref this.FPGA_SaveWriteFileEventEvent, value2, _FPGA_SaveWriteFileEventEvent2);
                    if (_FPGA_SaveWriteFileEventEvent == _FPGA_SaveWriteFileEventEvent2)
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Raises FPGA_SaveWriteFileEvent for the given monitor index.
        /// </summary>
        public void FPGA_SaveWriteFile(int MonitorIndex)
        {
            try
            {
                // No subscribers means no effect.
                FPGA_SaveWriteFileEventEvent?.Invoke(MonitorIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }


        /// <summary>
        /// Only the monitor index; which monitor counts as next is left to the handlers.
        /// </summary>
        public delegate void SelectNextMonitorEventEventHandler(int MonitorIndex);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SelectNextMonitorEventEventHandler SelectNextMonitorEventEvent;
        /// <summary>
        /// Raised by SelectNextMonitor.
        /// </summary>
        public event SelectNextMonitorEventEventHandler SelectNextMonitorEvent
        {
            // Subscribe loop for next-monitor handlers.
            add
            {
                SelectNextMonitorEventEventHandler _SelectNextMonitorEventEvent = SelectNextMonitorEventEvent;
                SelectNextMonitorEventEventHandler _SelectNextMonitorEventEvent2;
                while (true)
                {
                    _SelectNextMonitorEventEvent2 = _SelectNextMonitorEventEvent;
                    // Appends value to the snapshot list.
                    SelectNextMonitorEventEventHandler value2 = (SelectNextMonitorEventEventHandler)Delegate.Combine(_SelectNextMonitorEventEvent2, value);
                    // Conditional swap.
                    _SelectNextMonitorEventEvent = Interlocked.CompareExchange(ref this.SelectNextMonitorEventEvent, value2, _SelectNextMonitorEventEvent2);
                    if (_SelectNextMonitorEventEvent == _SelectNextMonitorEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for next-monitor handlers.
            remove
            {
                SelectNextMonitorEventEventHandler _SelectNextMonitorEventEvent = SelectNextMonitorEventEvent;
                SelectNextMonitorEventEventHandler _SelectNextMonitorEventEvent2;
                while (true)
                {
                    _SelectNextMonitorEventEvent2 = _SelectNextMonitorEventEvent;
                    // Last-occurrence removal.
                    SelectNextMonitorEventEventHandler value2 = (SelectNextMonitorEventEventHandler)Delegate.Remove(_SelectNextMonitorEventEvent2, value);
                    _SelectNextMonitorEventEvent = Interlocked.CompareExchange(ref this.SelectNextMonitorEventEvent, value2, _SelectNextMonitorEventEvent2);
                    if (_SelectNextMonitorEventEvent == _SelectNextMonitorEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Raises SelectNextMonitorEvent with the index as given.
        /// </summary>
        public void SelectNextMonitor(int MonitorIndex)
        {
            try
            {
                // Synchronous; if a handler triggers another raise on this object, that raise runs
                // nested inside this call.
                SelectNextMonitorEventEvent?.Invoke(MonitorIndex);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }
        #endregion

        #region "Serverseitige Events - EVENT-EventProgressbar - EventProgressbar"


        /// <summary>
        /// Status and three ints, forwarded by UpdateUI_ProgressBar without checking that MinValue
        /// &lt;= Value &lt;= MaxValue.
        /// </summary>
        public delegate void UpdateUI_ProgressBarEventEventHandler(int Status, int MinValue, int MaxValue, int Value);
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_ProgressBarEventEventHandler UpdateUI_ProgressBarEventEvent;
        /// <summary>
        /// Raised by UpdateUI_ProgressBar.
        /// </summary>
        public event UpdateUI_ProgressBarEventEventHandler UpdateUI_ProgressBarEvent
        {
            // Subscribe loop for progress bar handlers.
            add
            {
                UpdateUI_ProgressBarEventEventHandler _UpdateUI_ProgressBarEventEvent = UpdateUI_ProgressBarEventEvent;
                UpdateUI_ProgressBarEventEventHandler _UpdateUI_ProgressBarEventEvent2;
                while (true)
                {
                    _UpdateUI_ProgressBarEventEvent2 = _UpdateUI_ProgressBarEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_ProgressBarEventEventHandler value2 = (UpdateUI_ProgressBarEventEventHandler)Delegate.Combine(_UpdateUI_ProgressBarEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_ProgressBarEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_ProgressBarEventEvent, value2, _UpdateUI_ProgressBarEventEvent2);
                    if (_UpdateUI_ProgressBarEventEvent == _UpdateUI_ProgressBarEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for progress bar handlers.
            remove
            {
                UpdateUI_ProgressBarEventEventHandler _UpdateUI_ProgressBarEventEvent = UpdateUI_ProgressBarEventEvent;
                UpdateUI_ProgressBarEventEventHandler _UpdateUI_ProgressBarEventEvent2;
                while (true)
                {
                    _UpdateUI_ProgressBarEventEvent2 = _UpdateUI_ProgressBarEventEvent;
                    // Removes the last matching handler.
                    UpdateUI_ProgressBarEventEventHandler value2 = (UpdateUI_ProgressBarEventEventHandler)Delegate.Remove(_UpdateUI_ProgressBarEventEvent2, value);
                    _UpdateUI_ProgressBarEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_ProgressBarEventEvent, value2, _UpdateUI_ProgressBarEventEvent2);
                    if (_UpdateUI_ProgressBarEventEvent == _UpdateUI_ProgressBarEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        // Reprogrammer

        public delegate void UpdateUI_SRECLabelsEventEventHandler(int Status, string SRECFileText, string NWritesText);
        /// <summary>
        /// Hides the SREC labels backing field.
        /// </summary>
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private UpdateUI_SRECLabelsEventEventHandler UpdateUI_SRECLabelsEventEvent;
        /// <summary>
        /// Status plus two strings; raised by UpdateUI_SRECLabels.
        /// </summary>
        public event UpdateUI_SRECLabelsEventEventHandler UpdateUI_SRECLabelsEvent
        {
            // Subscribe loop for SREC label handlers.
            add
            {
                UpdateUI_SRECLabelsEventEventHandler _UpdateUI_SRECLabelsEventEvent = UpdateUI_SRECLabelsEventEvent;
                UpdateUI_SRECLabelsEventEventHandler _UpdateUI_SRECLabelsEventEvent2;
                while (true)
                {
                    _UpdateUI_SRECLabelsEventEvent2 = _UpdateUI_SRECLabelsEventEvent;
                    // Appends value to the snapshot list.
                    UpdateUI_SRECLabelsEventEventHandler value2 = (UpdateUI_SRECLabelsEventEventHandler)Delegate.Combine(_UpdateUI_SRECLabelsEventEvent2, value);
                    // Conditional swap.
                    _UpdateUI_SRECLabelsEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_SRECLabelsEventEvent, value2, _UpdateUI_SRECLabelsEventEvent2);
                    if (_UpdateUI_SRECLabelsEventEvent == _UpdateUI_SRECLabelsEventEvent2)
                    {
                        break;
                    }
                }
            }
            // Unsubscribe loop for SREC label handlers.
            remove
            {
                UpdateUI_SRECLabelsEventEventHandler _UpdateUI_SRECLabelsEventEvent = UpdateUI_SRECLabelsEventEvent;
                UpdateUI_SRECLabelsEventEventHandler _UpdateUI_SRECLabelsEventEvent2;
                while (true)
                {
                    _UpdateUI_SRECLabelsEventEvent2 = _UpdateUI_SRECLabelsEventEvent;
                    // Last-occurrence removal.
                    UpdateUI_SRECLabelsEventEventHandler value2 = (UpdateUI_SRECLabelsEventEventHandler)Delegate.Remove(_UpdateUI_SRECLabelsEventEvent2, value);
                    _UpdateUI_SRECLabelsEventEvent = Interlocked.CompareExchange(ref this.UpdateUI_SRECLabelsEventEvent, value2, _UpdateUI_SRECLabelsEventEvent2);
                    if (_UpdateUI_SRECLabelsEventEvent == _UpdateUI_SRECLabelsEventEvent2)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the four ints unchanged; any range rule belongs to the handlers.
        /// </summary>
        public void UpdateUI_ProgressBar(int Status, int MinValue, int MaxValue, int Value)
        {
            try
            {
                // Example: Status 1, MinValue 0, MaxValue 100, Value 42 reach each handler exactly
                // as these four numbers.
                UpdateUI_ProgressBarEventEvent?.Invoke(Status, MinValue, MaxValue, Value);
            }
            catch (Exception exc)
            {
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        /// <summary>
        /// Forwards Status and both strings unchanged; null strings pass through.
        /// </summary>
        public void UpdateUI_SRECLabels(int Status, string SRECFileText, string NWritesText)
        {
            try
            {
                // Handlers run in subscription order on the caller's thread.
                UpdateUI_SRECLabelsEventEvent?.Invoke(Status, SRECFileText, NWritesText);
            }
            catch (Exception exc)
            {
                // Handler failures are reported through FensavanUtils.AddExceptionToList and not
                // rethrown.
                FensavanUtils.AddExceptionToList(exc);
            }
        }

        #endregion
    }
}
