using System.Linq;
using System;


namespace lanronia {
	/// <summary>
	/// Event handling
	/// </summary>
	/// <seealso cref="TSys" />
	/// <seealso cref="TQuery" />
	/// <seealso cref="TProperty" />
	/// <seealso cref="TServer" />
	public class TEvents {



		/// <summary>
		/// Gets the archive data.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="StoredContext">The stored context.</param>
		/// <param name="StoredServer">The stored server.</param>
		/// <param name="StoredProperty">The stored property.</param>
		/// <param name="StoredDevice">The stored device.</param>
		/// <param name="DataIndex">Index of the data.</param>
		/// <param name="EventTime">The event time.</param>
		/// <param name="StartTime">The start time.</param>
		/// <param name="StopTime">The stop time.</param>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		public static int GetArchiveData(string Context, string Trigger, string StoredContext, string StoredServer, string StoredProperty, string StoredDevice, int DataIndex, uint EventTime, double StartTime, double StopTime, TDataType data) {
			ADRB[] request = new ADRB[] { new ADRB(StoredContext, StoredServer, StoredDevice, StoredProperty, data, DataIndex, EventTime, StartTime, StopTime)};
			// A null Trigger becomes empty, so the request goes to "/Context/EVENTS/" with no
			// device name.
			if(Trigger == null) Trigger = "";

			// The request array is wrapped as the input, and the caller's data object receives the
			// reply. The raw status is returned and nothing is thrown.
			TLink l = new TLink("/" + Context + "/EVENTS/" + Trigger, "StoredData", data, new TDataType(request), 129);
			return l.Execute(3000);

		}


		/// <summary>
		/// Gets the archive data.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="StoredAddress">The stored address.</param>
		/// <param name="StoredProperty">The stored property.</param>
		/// <param name="DataIndex">Index of the data.</param>
		/// <param name="EventTime">The event time.</param>
		/// <param name="StartTime">The start time.</param>
		/// <param name="StopTime">The stop time.</param>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		/// <exception cref="Exception">invalid context
		/// or
		/// invalid address
		/// or
		/// invalid property</exception>
		public static int GetArchiveData(string Context, string Trigger, string StoredAddress, string StoredProperty, int DataIndex, uint EventTime, double StartTime, double StopTime, TDataType data) {
			if(Context == null || Context.Length == 0) throw new Exception("invalid context");
			if(StoredAddress == null || StoredAddress.Length == 0) throw new Exception("invalid address");
			if(StoredProperty == null || StoredProperty.Length == 0) throw new Exception("invalid property");

			// Empty segments are dropped, so a leading, trailing or doubled '/' does not shift the
			// fields. One segment is taken as a server in the calling context, two as
			// context/server, and three or more as context/server/device, with anything after the
			// third segment ignored.
			string[] S = StoredAddress.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			string StoredContext = "";
			string StoredServer = "";
			string StoredDevice = "";
			// A string made only of '/' splits to zero segments and falls into the default branch,
			// where S[0] throws IndexOutOfRangeException.
			switch (S.Length) {
				case 1:
					StoredServer = S[0];
					StoredContext = Context;
					break;
				case 2:
					StoredContext = S[0];
					StoredServer = S[1];
					break;
				default:
					StoredContext = S[0];
					StoredServer = S[1];
					StoredDevice = S[2];
					break;
			}
			return GetArchiveData(Context,Trigger,StoredContext, StoredServer, StoredProperty, StoredDevice, DataIndex, EventTime, StartTime, StopTime, data);
		}

		/// <summary>
		/// Gets the archive data.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="StoredAddress">The stored address.</param>
		/// <param name="StoredProperty">The stored property.</param>
		/// <param name="EventTime">The event time.</param>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		public static int GetArchiveData(string Context, string Trigger, string StoredAddress, string StoredProperty, uint EventTime, TDataType data) {
			return GetArchiveData(Context, Trigger, StoredAddress, StoredProperty, 0, EventTime, 0, 0, data);
		}

		/// <summary>
		/// Gets the archive data.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="StoredAddressAndProperty">The stored address and property.</param>
		/// <param name="DataIndex">Index of the data.</param>
		/// <param name="EventTime">The event time.</param>
		/// <param name="StartTime">The start time.</param>
		/// <param name="StopTime">The stop time.</param>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		/// <exception cref="Exception">invalid context
		/// or
		/// invalid address
		/// or
		/// incomplete address</exception>
		public static int GetArchiveData(string Context, string Trigger, string StoredAddressAndProperty, int DataIndex, uint EventTime, double StartTime, double StopTime, TDataType data) {
			if(Context == null || Context.Length == 0) throw new Exception("invalid context");
			if(StoredAddressAndProperty == null || StoredAddressAndProperty.Length == 0) throw new Exception("invalid address");

			// '[' and ']' act as separators too, so "ctx/srv[dev]prop" splits the same way as
			// "ctx/srv/dev/prop". With four or more segments, anything after the fourth is
			// ignored.
			string[] S = StoredAddressAndProperty.Split(new char[] { '/', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
			string StoredContext = "";
			string StoredServer = "";
			string StoredDevice = "";
			string StoredProperty = "";
			// A single segment throws, because both a server and a property are needed. Zero
			// segments, for example "[]", reach the default branch and throw
			// IndexOutOfRangeException.
			switch (S.Length) {
				case 1:
					throw new Exception("incomplete address");
				case 2:
					StoredContext = Context;
					StoredServer = S[0];
					StoredProperty = S[1];
					break;
				case 3:
					StoredContext = S[0];
					StoredServer = S[1];
					StoredProperty = S[2];
					break;
				default:
					StoredContext = S[0];
					StoredServer = S[1];
					StoredDevice = S[2];
					StoredProperty = S[3];
					break;
			}
			return GetArchiveData(Context, Trigger, StoredContext, StoredServer, StoredProperty, StoredDevice, DataIndex, EventTime, StartTime, StopTime,  data);
		}

		/// <summary>
		/// Gets the archive data.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="StoredAddressAndProperty">The stored address and property.</param>
		/// <param name="EventTime">The event time.</param>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		public static int GetArchiveData(string Context, string Trigger, string StoredAddressAndProperty, uint EventTime, TDataType data) {
			return GetArchiveData(Context, Trigger, StoredAddressAndProperty, 0, EventTime, 0, 0, data);
		}

		/// <summary>
		/// Gets the archive header.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="StoredContext">The stored context.</param>
		/// <param name="StoredServer">The stored server.</param>
		/// <param name="StoredProperty">The stored property.</param>
		/// <param name="StoredDevice">The stored device.</param>
		/// <param name="DataIndex">Index of the data.</param>
		/// <param name="EventTime">The event time.</param>
		/// <param name="StartTime">The start time.</param>
		/// <param name="StopTime">The stop time.</param>
		/// <returns></returns>
		/// <exception cref="Exception">cannot acquire event header</exception>
		public static DHS GetArchiveHeader(string Context, string Trigger, string StoredContext, string StoredServer, string StoredProperty, string StoredDevice, int DataIndex, uint EventTime, double StartTime, double StopTime) {
			DHS[] reply = new DHS[] { new DHS(true)};
			ADRB[] request = new ADRB[] { new ADRB(StoredContext, StoredServer, StoredDevice, StoredProperty, null, DataIndex, EventTime, StartTime, StopTime)};
			if(Trigger == null) Trigger = "";

			TLink l = new TLink("/" + Context + "/EVENTS/" + Trigger, "DataHeader", new TDataType(reply), new TDataType(request), 129);
			// Unlike GetArchiveData, a failure here throws, and the message carries the link
			// status.
			if(l.Execute(3000) != 0) throw new Exception("cannot acquire event header : " + l.GetStatusString());
			return reply[0];
		}

		/// <summary>
		/// Gets the archive header.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="StoredAddress">The stored address.</param>
		/// <param name="StoredProperty">The stored property.</param>
		/// <param name="DataIndex">Index of the data.</param>
		/// <param name="EventTime">The event time.</param>
		/// <param name="StartTime">The start time.</param>
		/// <param name="StopTime">The stop time.</param>
		/// <returns></returns>
		/// <exception cref="Exception">invalid context
		/// or
		/// invalid address
		/// or
		/// invalid property</exception>
		public static DHS GetArchiveHeader(string Context,string Trigger, string StoredAddress, string StoredProperty, int DataIndex, uint EventTime, double StartTime, double StopTime) {
			if(Context == null || Context.Length == 0) throw new Exception("invalid context");
			if(StoredAddress == null || StoredAddress.Length == 0) throw new Exception("invalid address");
			if(StoredProperty == null || StoredProperty.Length == 0) throw new Exception("invalid property");

			// The split follows the same rules as the matching GetArchiveData overload.
			string[] S = StoredAddress.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			string StoredContext = "";
			string StoredServer = "";
			string StoredDevice = "";
			switch (S.Length) {
				case 1:
					StoredServer = S[0];
					StoredContext = Context;
					break;
				case 2:
					StoredContext = S[0];
					StoredServer = S[1];
					break;
				default:
					StoredContext = S[0];
					StoredServer = S[1];
					StoredDevice = S[2];
					break;
			}
			return GetArchiveHeader(Context, Trigger,StoredContext, StoredServer, StoredProperty, StoredDevice, DataIndex, EventTime, StartTime, StopTime);
		}


		/// <summary>
		/// Gets the archive header.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="StoredAddress">The stored address.</param>
		/// <param name="StoredProperty">The stored property.</param>
		/// <param name="EventTime">The event time.</param>
		/// <returns></returns>
		public static DHS GetArchiveHeader(string Context, string Trigger, string StoredAddress, string StoredProperty, uint EventTime) {
			return GetArchiveHeader(Context, Trigger, StoredAddress, StoredProperty, 0, EventTime, 0, 0);
		}

		/// <summary>
		/// Gets the archive header.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="StoredAddressAndProperty">The stored address and property.</param>
		/// <param name="DataIndex">Index of the data.</param>
		/// <param name="EventTime">The event time.</param>
		/// <param name="StartTime">The start time.</param>
		/// <param name="StopTime">The stop time.</param>
		/// <returns></returns>
		/// <exception cref="Exception">invalid context
		/// or
		/// invalid address
		/// or
		/// incomplete address</exception>
		public static DHS GetArchiveHeader(string Context, string Trigger, string StoredAddressAndProperty, int DataIndex, uint EventTime, double StartTime, double StopTime) {
			if(Context == null || Context.Length == 0) throw new Exception("invalid context");
			if(StoredAddressAndProperty == null || StoredAddressAndProperty.Length == 0) throw new Exception("invalid address");

			// The split follows the same rules as the matching GetArchiveData overload.
			string[] S = StoredAddressAndProperty.Split(new char[] { '/' , '[' , ']' }, StringSplitOptions.RemoveEmptyEntries);
			string StoredContext = "";
			string StoredServer = "";
			string StoredDevice = "";
			string StoredProperty = "";
			switch (S.Length) {
				case 1:
					throw new Exception("incomplete address");
				case 2:
					StoredContext = Context;
					StoredServer = S[0];
					StoredProperty = S[1];
					break;
				case 3:
					StoredContext = S[0];
					StoredServer = S[1];
					StoredProperty = S[2];
					break;
				default:
					StoredContext = S[0];
					StoredServer = S[1];
					StoredDevice = S[2];
					StoredProperty = S[3];
					break;
			}
			return GetArchiveHeader(Context, Trigger, StoredContext, StoredServer, StoredProperty, StoredDevice, DataIndex, EventTime, StartTime, StopTime);
		}

		/// <summary>
		/// Gets the archive header.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="StoredAddressAndProperty">The stored address and property.</param>
		/// <param name="EventTime">The event time.</param>
		/// <returns></returns>
		public static DHS GetArchiveHeader(string Context, string Trigger, string StoredAddressAndProperty, uint EventTime) {
			return GetArchiveHeader(Context, Trigger, StoredAddressAndProperty, 0, EventTime, 0, 0);
		}


		/// <summary>
		/// Gets the archive comment.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="EventTime">The event time.</param>
		/// <returns></returns>
		public static string GetArchiveComment(string Context, string Trigger, uint EventTime) {
			// This placeholder text is returned whenever the read fails, so a failure cannot be
			// told apart from a stored comment with the same text.
			string comment = "no comment";
			string dev = "/" + Context + "/EVENTSTORE/" + Trigger;
			uint[] ts = new uint[1];
			ts[0] = EventTime;
			// A fixed 1024-byte buffer is used, so longer comments are cut short. The unused tail
			// is removed by the Trim below.
			sbyte[] raw = new sbyte[1024];
			TLink l=new TLink(dev, "COMMENT", new TDataType(raw), new TDataType(ts), 129);
			int res = l.Execute(500);
			if(res == 0) {
				// Each byte is cast directly to a char with no text decoding. This is
				// byte-for-byte only for ASCII; negative sbytes map to high UTF-16 code units.
				comment = new string(raw.Select(x => (char)x).ToArray());
			}
			return StrUtils.Trim(comment);
		}

		/// <summary>
		/// Sends the comment.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="EventTime">The event time.</param>
		/// <param name="Comment">The comment.</param>
		/// <returns></returns>
		public static int SendComment(string Context, string Trigger, uint EventTime, string Comment) {
			string dev = "/" + Context + "/EVENTSTORE/" + Trigger;
			// The event time is appended after " @" so the server can tie the note to that event.
			// SendTrigger uses the same form.
			string cm = Comment + " @" + EventTime.ToString();

			TLink l=new TLink(dev, "ANNOTATE", new TDataType(), new TDataType(cm.ToCharArray()), 130);
			return l.Execute(500);
		}

		/// <summary>
		/// Gets the archive contexts.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public static string[] GetArchiveContexts(string context) {
			return TQuery.GetSystemDevices(context, "EVENTSTORE");

		}

		/// <summary>
		/// Gets the archive contexts.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Server">The server.</param>
		/// <returns></returns>
		public static string[] GetArchiveContexts(string Context, string Server) {
			// Null input returns null rather than throwing, but empty strings are still sent.
			if(Context == null || Server == null) return null;
			// At most 100 names are read. The actual count comes from the data type after the
			// call.
			NAME64[] rply = new NAME64[100];
			TDataType dt = new TDataType(rply);
			TLink l = new TLink("/" + Context + "/EVENTS/" + Server, "StoredContexts", dt as TDataType, null as TDataType, 16513);
			if(l.Execute() != 0) return null;
			uint n = dt.GetDataArrayLength();
			// An empty reply gives null, not an empty array.
			if(n == 0) return null;
			Array.Resize(ref rply, (int)n);
			return rply.Select(x => x.GetName()).ToArray();
		}


		/// <summary>
		/// Sends a trigger for event triggering. Returns 0 on success.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="Comment">Insert a comment or event identifier annotation here. Leave empty for no annotation.</param>
		/// <param name="TriggerTime">The trigger time after now. Set to 0 for immediate triggering.</param>
		/// <param name="TriggerLevel">The trigger level. A level of 0 is sent as 1.</param>
		/// <param name="RangeStart">Number of time steps after trigger. Recommended: 0.</param>
		/// <param name="RangeStop">Number of time steps prior to trigger. Recommended: 0.</param>
		/// <param name="MaxOverRange">Maximum number of additional time steps allowed to complete all data of an event. Recommended: -1 (unlimited).</param>
		/// <returns>int value of DIM server return code</returns>
		public static int SendTrigger(string Context, string Trigger, string Comment, long TriggerTime, int TriggerLevel, int RangeStart, int RangeStop, int MaxOverRange) {

			int[] values = new int[5];
			int[] results = new int[1];

			string dev = "/" + Context + "/EVENTSTORE/" + Trigger;
			// A trigger level of 0 is sent as 1. Any other value, negative ones included, is
			// passed through unchanged.
			values[0] = TriggerLevel == 0 ? 1 : TriggerLevel;
			// TriggerTime is divided by 1000 before it goes into the int slot. A value under 1000
			// that is not zero therefore sends 0, yet it still selects the two-element form below.
			values[1] = (int)(TriggerTime / 1000);
			values[2] = RangeStart;
			values[3] = RangeStop;

			values[4] = MaxOverRange;
			// The payload length tells the server which fields are present. It is 1 element for
			// level only, 2 when a delay is set, and 5 when MaxOverRange is positive or a range is
			// set. The 5-element form always sends the delay and range fields too, even when they are zero.
			int sz = TriggerTime == 0 ? 1 : 2;
			int n = (MaxOverRange <= 0 && RangeStart == 0 && RangeStop == 0) ? sz : 5;
			Array.Resize(ref values, n);

			TLink l = new TLink(dev, "TRIGGER", new TDataType(results), new TDataType(values), 130);
			int res = l.Execute(500);
			// The annotation is sent only after a successful trigger, and it is tagged with the
			// event time the server returned in results[0]. Its status is ignored, so the method
			// returns the trigger status alone. It is sent even when Comment is empty or null, in
			// which case the text is just " @time".
			if(res == 0) {
				string cmt = Comment + " @" + results[0].ToString();
				TLink tl = new TLink(dev, "ANNOTATE", new TDataType(), new TDataType(cmt.ToCharArray()), 130);
				tl.Execute(500);
			}
			return res;
		}

		/// <summary>
		/// Sends a trigger for event triggering. Returns 0 on success.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="Comment">Insert a comment or event identifier annotation here. Leave empty for no annotation.</param>
		/// <param name="RangeStart">Number of time steps after trigger. Recommended: 0.</param>
		/// <param name="RangeStop">Number of time steps prior to trigger. Recommended: 0.</param>
		/// <param name="MaxOverRange">Maximum number of additional time steps allowed to complete all data of an event. Recommended: -1 (unlimited).</param>
		/// <returns>int value of DIM server return code</returns>
		public static int SendTrigger(string Context, string Trigger, string Comment, int RangeStart, int RangeStop, int MaxOverRange) {
			return SendTrigger(Context, Trigger, Comment, 0, 1, RangeStart, RangeStop, MaxOverRange);
		}


		/// <summary>
		/// Sends a trigger for event triggering. Returns 0 on success.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="Comment">Insert a comment or event identifier annotation here. Leave empty for no annotation.</param>
		/// <param name="TriggerTime">The trigger time after now. Set to 0 for immediate triggering.</param>
		/// <returns>int value of DIM server return code</returns>
		public static int SendTrigger(string Context, string Trigger, string Comment, long TriggerTime) {
			return SendTrigger(Context, Trigger, Comment, TriggerTime, 1, 0, 0, -1);
		}

		/// <summary>
		/// Sends a trigger for event triggering. Returns 0 on success.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="Comment">Insert a comment or event identifier annotation here. Leave empty for no annotation.</param>
		/// <returns>int value of DIM server return code</returns>
		public static int SendTrigger(string Context, string Trigger, string Comment) {
			return SendTrigger(Context, Trigger, Comment, 0, 1, 0, 0, -1);
		}

		/// <summary>
		/// Stops the trigger.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <returns></returns>
		public static int StopTrigger(string Context, string Trigger) {
			int[] values = new int[1];
			int[] results = new int[1];

			string dev = "/" + Context + "/EVENTSTORE/" + Trigger;
			// The STOP call always sends the value 1.
			values[0] = 1;

			TLink l = new TLink(dev, "STOP", new TDataType(results), new TDataType(values), 130);
			return l.Execute(500);
		}


		/// <summary>
		/// This is static and shared by every caller in the process. It caps how many events
		/// GetEventList will fetch.
		/// </summary>
		private static int maxNumEvents = 10000;

		/// <summary>
		/// Sets the capacity for the event list data requests.
		/// Event list data requests with more events will be truncated.
		/// </summary>
		/// <param name="value">The maximum number of events that may be returned in an event list data reqeust.</param>
		public static void SetEventListCapacity(int value) {
			// Values below 10000 are raised to 10000, so the capacity can only be increased above
			// the default.
			if(value < 10000) value = 10000;
			maxNumEvents = value;
		}


		/// <summary>
		/// Gets the list of times of events within the request range.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="Start">Start time step after epoch.</param>
		/// <param name="Stop">End time step after epoch.</param>
		/// <returns></returns>
		/// <exception cref="System.Exception">cannot get event list </exception>
		public static uint[] GetEventList(string Context, string Trigger, double Start, double Stop) {

			// A failed count returns -1, and that is reported the same way as an empty range: the
			// method returns null and throws nothing.
			int num = GetNumberOfArchivedEvents(Context, Trigger, Start, Stop);
			if(num <= 0) return null;
			// Each pass narrows the window toward Stop by the ratio maxNumEvents/num, keeping the
			// most recent part. Example: Start=0, Stop=1000, num=20000, max=10000 gives fact=0.5
			// and Start=500. The loop repeats because events are not spread evenly, so the recount
			// can still exceed the cap.
			while(num > maxNumEvents) { // only get the most recent events
				double fact = (double)maxNumEvents / (double)num;
				Start = Stop - ((Stop - Start) * fact);
				num = GetNumberOfArchivedEvents(Context, Trigger, Start, Stop);
			}
			// The reply buffer is one element longer than the counted events. Only the first
			// GetCompletionDataSize() entries are returned, so a shorter reply gives a shorter
			// array.
			uint[] reply = new uint[num + 1]; // one extra to let the server decide if it has more
			// The double bounds are cut to whole time steps here. Any fraction left by the
			// narrowing loop above is dropped.
			int[] range = new int[2] { (int)Start, (int)Stop };
			TLink l = new TLink("/" + Context + "/EVENTS" + "/" + Trigger, "DeviceEvents", new TDataType(reply), new TDataType(range), 129);
			// Errors.HasData is used rather than a zero check, so a status that still carries data
			// counts as success here.
			if(!Errors.HasData(l.Execute(3000))) throw new Exception("cannot get event list: " + l.GetStatusString());
			int n = l.GetCompletionDataSize();

			return reply.Take(n).ToArray();
		}

		/// <summary>
		/// Gets the number of archived events.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="Start">Start time step after epoch.</param>
		/// <param name="Stop">End time step after epoch.</param>
		/// <returns></returns>
		public static int GetNumberOfArchivedEvents(string Context, string Trigger, double Start, double Stop) {
			int[] reply = new int[1];
			int[] range = new int[2] { (int)Start, (int)Stop };

			TLink l = new TLink("/" + Context + "/EVENTS" + "/" + Trigger, "NumDeviceEvents", new TDataType(reply), new TDataType(range), 129);
			if(l.Execute(3000) == 0) return reply[0];
			return -1;

		}

		/// <summary>
		/// Gets the number of devices that contribute to the event store server.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="StoredServer">The stored server.</param>
		/// <returns>the number of devices</returns>
		/// <exception cref="System.Exception">
		/// invalid context
		/// or
		/// invalid stored server
		/// </exception>
		public static int GetNumberOfDevices(string Context, string StoredServer) {
			return GetNumberOfDevices(Context, StoredServer, 0);
		}

		/// <summary>
		/// Gets the number of devices that contribute to the event store server.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="StoredServer">The stored server.</param>
		/// <param name="EventTime">The event time.</param>
		/// <returns>
		/// the number of devices
		/// </returns>
		/// <exception cref="System.Exception">
		/// invalid context
		/// or
		/// invalid stored server
		/// </exception>
		public static int GetNumberOfDevices(string Context, string StoredServer, uint EventTime) {
			if(Context == null || Context.Length == 0) throw new Exception("invalid context");
			if(StoredServer == null || StoredServer.Length == 0) throw new Exception("invalid stored server");
			int[] reply = new int[1];
			// An EventTime of 0 sends no input, which asks about the current state rather than a
			// stored event.
			TDataType  time  = EventTime == 0 ? null : new TDataType(new uint[] { EventTime }) as TDataType;
			TLink l = new TLink("/" + Context + "/EVENTS" + "/" + StoredServer, "NumStoredDevices", new TDataType(reply), time, 129);
			if(l.Execute(3000) == 0) return reply[0];
			return -1;

		}



		/// <summary>
		/// Gets the dependent storage device names (i.e. the subdevices used for storage).
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="StoredServer">The stored server or event storage device.</param>
		/// <returns></returns>
		public static string[] GetDevices(string Context, string StoredServer) {
			return GetDevices(Context, StoredServer, 0);
		}

		/// <summary>
		/// Gets the dependent storage device names (i.e. the subdevices used for storage).
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="StoredServer">The stored server or event storage device.</param>
		/// <param name="EventTime">The event time.</param>
		/// <returns></returns>
		public static string[] GetDevices(string Context, string StoredServer, uint EventTime) {
			int num = GetNumberOfDevices(Context, StoredServer, EventTime);
			// Both a failed count (-1) and a zero count give null. The later read failure instead
			// gives a single empty string, so callers have to check for both.
			if(num <= 0) return null;

			// The buffer is sized from the count read just before. If the server changes between
			// the two calls, names can be cut off or left empty.
			NAME64[] data = new NAME64[num];
			string dev = "/" + Context + "/EVENTS" + "/" + StoredServer;
			TDataType time = EventTime == 0 ? null : new TDataType(new uint[] { EventTime }) as TDataType;
			TLink l = new TLink(dev, "StoredDevices", new TDataType(data), time, 129);
			if(l.Execute(3000) == 0) return data.Select(x => x.GetName()).ToArray();
			return new string[] { "" };
		}

		/// <summary>
		/// Gets the device servers available to an EventStore device.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The EventStore server, or empty for ALL.</param>
		/// <param name="EventTime">The event time.</param>
		/// <returns></returns>
		public static string[] GetDeviceServers(string Context, string Trigger, uint EventTime) {
			if(Context == null || Context.Length == 0) return null;
			// An empty or null Trigger is replaced by ALL, which queries every event store.
			if(Trigger == null || Trigger.Length == 0) Trigger = "ALL";
			TDataType t = EventTime > 0 ? new TDataType(new uint[] { EventTime }) : null;

			// The reply holds at most 256 names. It is resized down to the number actually
			// returned.
			NAME32[] data = new NAME32[256];
			TLink l = new TLink("/" + Context + "/EVENTS" + "/" + Trigger, "StoredServers", new TDataType(data), t, 16513);
			if(l.Execute(3000) != 0) return new string[] { "" };

			int n = l.GetCompletionDataSize();
			Array.Resize(ref data, n);

			return data.Select(x => x.GetName()).ToArray();
		}
		/// <summary>
		/// Gets the stored properties.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="StoredServer">The stored server.</param>
		/// <returns></returns>
		public static string[] GetProperties(string Context, string Trigger, string StoredServer) {
			return GetProperties(Context, Trigger, StoredServer, null, 0);
		}

		/// <summary>
		/// Gets the stored properties.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="StoredServer">The stored server.</param>
		/// <param name="StoredDevice">The stored device.</param>
		/// <param name="EventTime">The event time.</param>
		/// <returns></returns>
		public static string[] GetProperties(string Context, string Trigger, string StoredServer, string StoredDevice, uint EventTime) {
			string dev = StoredServer;
			TDataType t = null;
			// A historic lookup needs a trigger, and the address becomes
			// "Trigger:Server[/Device]", with the time sent as input. Without a time, the trigger
			// name is sent as input instead, and a null trigger sends nothing.
			if(EventTime > 0) { // historic properties
				if(Trigger == null || Trigger.Length == 0) return null;
				dev = Trigger + ":" + dev;
				if(StoredDevice != null && StoredDevice.Length > 0) 
					dev += "/" + StoredDevice;
				t = new TDataType(new uint[] { EventTime });
			}
			else if(Trigger != null) // real time properties from event store
				t = new TDataType(new NAME64[] { new NAME64(Trigger) });


			dev = "/" + Context + "/EVENTS" + "/" + dev;
			NAME64[] data = new NAME64[256];
			TLink l = new TLink(dev, "StoredProperties", new TDataType(data), t, 16513);
			if(l.Execute(3000) == 0) {
				int n = l.GetCompletionDataSize();
				Array.Resize(ref data, n);

				return data.Select(x => x.GetName()).ToArray();
			}
			return new string[] { "" };
		}

		/// <summary>
		/// Gets the property information.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="StoredServer">The stored server.</param>
		/// <param name="StoredProperty">The stored property.</param>
		/// <param name="EventTime">The event time.</param>
		/// <returns></returns>
		/// <exception cref="Exception">cannot get property information </exception>
		public static PIB GetPropertyInformation(string Context, string StoredServer, string StoredProperty, uint EventTime) {
			AESCON[] request = new AESCON[]{new AESCON(StoredServer, EventTime)};
			PIB[] reply = new PIB[] { new PIB(true)};

			// The property name travels inside the call name after "PROPINFO.", and the server and
			// time are sent in the request structure.
			TLink l = new TLink("/" + Context + "/EVENTS" , "PROPINFO." + StoredProperty, new TDataType(reply), new TDataType(request), 129);
			if(l.Execute(3000) == 0) return reply[0];
			throw new Exception("cannot get property information: " + l.GetStatusString());
		}

		/// <summary>
		/// Removes one stored event if set before stopping the event storage device.
		/// Use with caution since connected client events will be corrupted as a result.
		/// If you really needed to get rid of the stored event, it is recommended to also stop connected event client devices.
		/// </summary>
		/// <param name="Context">The context.</param>
		/// <param name="Trigger">The trigger.</param>
		/// <param name="EventTime">The event time.</param>
		/// <returns>0 on success, an error code else.</returns>
		public static int RemoveArchiveData(string Context, string Trigger, uint EventTime) {
			uint[] timearr = new uint[] { EventTime };

			// This uses access flag 2, not the 130 used by the other EVENTSTORE writes, and a
			// longer 1000 ms timeout.
			TLink l = new TLink("/" + Context + "/EVENTSTORE" + "/" + Trigger, "REMOVE", null as TDataType, new TDataType(timearr), 2);
			return l.Execute(1000);
		}
	}
}
