// Stand-in for the front-end computer (FEC) whose console AttachFec attaches to. It listens on the
// local pipe \\.\pipe\NAME (the Unix SOCK_SEQPACKET socket of that name in the abstract namespace,
// as stubs/win32/kernel32.c opens it; one message a command) and on TCP at 127.0.0.1:PORT (one
// line a command), and answers the console commands from its own state. With debug level N, the
// debug lines up to level N go to every attached console: 1 attach and detach, 2 each command.
//   mono Fec.exe NAME PORT        e.g. mono Fec.exe SINEFEC.1 50404
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Fec
{
    public class FecServer : IDisposable
    {
        readonly string name;
        readonly int port;
        readonly Socket pipeListener;
        readonly TcpListener tcpListener;
        readonly List<Client> clients = new List<Client>();
        readonly DateTime started = DateTime.Now;
        int debugLevel, nextId, commands, unknownCommands;

        public static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Fec.exe FECNAME TCPPORT");
                Environment.Exit(2);
            }
            var fec = new FecServer(args[0], int.Parse(args[1]));
            Console.WriteLine("FEC " + args[0] + " listening on " + fec.PipePath + " and 127.0.0.1:" + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public FecServer(string name, int port)
        {
            this.name = name;
            this.port = port;
            pipeListener = new Socket(AddressFamily.Unix, SocketType.Seqpacket, ProtocolType.Unspecified);
            pipeListener.Bind(new PipeEndPoint(PipePath));
            pipeListener.Listen(8);
            tcpListener = new TcpListener(IPAddress.Loopback, port);
            tcpListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            tcpListener.Start();
            Run(() => { for (;;) Attach(new PipeClient(pipeListener.Accept())); });
            Run(() => { for (;;) Attach(new TcpConsole(tcpListener.AcceptTcpClient())); });
        }

        public string PipePath => @"\\.\pipe\" + name;

        public void Dispose()
        {
            pipeListener.Close();
            tcpListener.Stop();
            lock (clients)
                foreach (var client in clients.ToArray())
                    client.Close();
        }

        static void Run(Action loop)
        {
            new Thread(() => { try { loop(); } catch (Exception) { } }) { IsBackground = true }.Start();
        }

        void Attach(Client client)
        {
            lock (clients)
            {
                client.Id = ++nextId;
                clients.Add(client);
            }
            Debug(1, client + " attached");
            Run(() =>
            {
                try
                {
                    for (string command; (command = client.Receive()) != null;)
                        if (command.Trim().Length > 0)
                        {
                            client.Send(Answer(client, command.Trim()));
                            Debug(2, client + ": " + command.Trim());
                        }
                }
                finally
                {
                    lock (clients)
                        clients.Remove(client);
                    client.Close();
                    Debug(1, client + " detached");
                }
            });
        }

        void Debug(int level, string text)
        {
            Client[] to;
            lock (clients)
            {
                if (level > debugLevel)
                    return;
                to = clients.ToArray();
            }
            foreach (var client in to)
                client.Send("dbg" + level + " " + DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);
        }

        string Answer(Client from, string command)
        {
            lock (clients)
            {
                commands++;
                from.Commands++;
                switch (command.ToLowerInvariant())
                {
                    case "help":
                        return "commands: help, get clients, get contracts, get connections, get stats, get modules, get time, get version, get settings, set debug=0..4";
                    case "get clients":
                        return clients.Count + " clients\r\n" + string.Join("\r\n", clients.Select(c => c + " since " + c.Since.ToString("HH:mm:ss") + ", " + c.Commands + " commands"));
                    case "get contracts":
                        return "0 contracts (this FEC serves no device data)";
                    case "get connections":
                        return "listening: " + PipePath + ", tcp 127.0.0.1:" + port + "\r\n"
                            + string.Join("\r\n", clients.Select(c => c + " in " + c.BytesIn + " bytes, out " + c.BytesOut + " bytes"));
                    case "get stats":
                        return "up " + (DateTime.Now - started).ToString(@"d\.hh\:mm\:ss") + ", " + clients.Count + " clients, " + nextId
                            + " attaches, " + commands + " commands, " + unknownCommands + " unknown, " + clients.Sum(c => c.BytesIn) + " bytes in, " + clients.Sum(c => c.BytesOut) + " bytes out";
                    case "get modules":
                        return string.Join("\r\n", AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName()).Select(n => n.Name + " " + n.Version));
                    case "get time":
                        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    case "get version":
                        return "FEC stand-in " + Assembly.GetExecutingAssembly().GetName().Version + ", runtime " + Environment.Version;
                    case "get settings":
                        return "name=" + name + ", pipe=" + PipePath + ", tcp port=" + port + ", debug=" + debugLevel;
                }
                int level;
                if (command.StartsWith("set debug=", StringComparison.OrdinalIgnoreCase) && int.TryParse(command.Substring(10), out level) && level >= 0 && level <= 4)
                {
                    debugLevel = level;
                    return "debug level = " + level;
                }
                unknownCommands++;
                return "error: unknown command '" + command + "'";
            }
        }

        /// <summary>An attached console. A reply or debug line goes out followed by CRLF.</summary>
        abstract class Client
        {
            public int Id, Commands;
            public long BytesIn, BytesOut;
            public readonly DateTime Since = DateTime.Now;

            public abstract string Receive();
            protected abstract void Write(byte[] data);
            public abstract void Close();

            public void Send(string text)
            {
                var data = Encoding.ASCII.GetBytes(text + "\r\n");
                try
                {
                    lock (this)
                        Write(data);
                    BytesOut += data.Length;
                }
                catch (Exception)
                {
                    Close();
                }
            }
        }

        /// <summary>A pipe client: each message is one command; a reply longer than the client's
        /// 4095-byte read goes in several messages.</summary>
        class PipeClient : Client
        {
            readonly Socket socket;
            readonly byte[] buffer = new byte[65536];

            public PipeClient(Socket socket) { this.socket = socket; }

            public override string Receive()
            {
                int n = socket.Receive(buffer);
                BytesIn += n;
                return n == 0 ? null : Encoding.ASCII.GetString(buffer, 0, n);
            }

            protected override void Write(byte[] data)
            {
                for (int at = 0; at < data.Length; at += 4000)
                    socket.Send(data, at, Math.Min(4000, data.Length - at), SocketFlags.None);
            }

            public override void Close() { socket.Close(); }

            public override string ToString() { return "#" + Id + " pipe"; }
        }

        /// <summary>A remote stream console: each line is one command.</summary>
        class TcpConsole : Client
        {
            readonly TcpClient tcp;
            readonly StreamReader reader;
            readonly string peer;

            public TcpConsole(TcpClient tcp)
            {
                this.tcp = tcp;
                peer = tcp.Client.RemoteEndPoint.ToString();
                reader = new StreamReader(tcp.GetStream(), Encoding.ASCII);
            }

            public override string Receive()
            {
                string line = reader.ReadLine();
                if (line != null)
                    BytesIn += line.Length + 2;
                return line;
            }

            protected override void Write(byte[] data) { tcp.GetStream().Write(data, 0, data.Length); }

            public override void Close() { tcp.Close(); }

            public override string ToString() { return "#" + Id + " tcp " + peer; }
        }

        /// <summary>A socket name in the abstract namespace of Unix sockets.</summary>
        class PipeEndPoint : EndPoint
        {
            readonly string path;

            public PipeEndPoint(string path) { this.path = path; }

            public override AddressFamily AddressFamily => AddressFamily.Unix;

            public override SocketAddress Serialize()
            {
                var bytes = Encoding.UTF8.GetBytes(path);
                var address = new SocketAddress(AddressFamily.Unix, 3 + bytes.Length);
                for (int i = 0; i < bytes.Length; i++)
                    address[3 + i] = bytes[i];
                return address;
            }

            /// <summary>
            /// Create ignores the address it is given and returns an endpoint with an empty name,
            /// whereas .NET endpoints such as IPEndPoint build the new endpoint from the given
            /// SocketAddress.
            /// </summary>
            public override EndPoint Create(SocketAddress address) { return new PipeEndPoint(""); }

            public override string ToString() { return path; }
        }
    }
}
