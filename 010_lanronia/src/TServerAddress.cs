/*
 * Holds a server's name, context, equipment and front-end names together with an IP address and
 * port offset. Null names become empty strings. The OS string is looked up from context and server
 * once, at construction, and the name getters return trimmed values.
 */
using System.Net;

namespace lanronia
{
    public class TServerAddress
    {
        private string srv;
        private string ctx;
        private string eqm;
        private string fec;
        private string os;
        private IPAddress ip;
        private int po;

        public TServerAddress(string server, string context, string eqmName, string fecName, IPAddress ipAddr, int portOffset)
        {
            // Null becomes an empty string so the getters and the OS lookup below get no null
            // name.
            srv = (server == null) ? "" : new string(server.ToCharArray());
            ctx = (context == null) ? "" : new string(context.ToCharArray());
            eqm = (eqmName == null) ? "" : new string(eqmName.ToCharArray());
            fec = (fecName == null) ? "" : new string(fecName.ToCharArray());
            ip = ipAddr;
            po = portOffset;
            os = TQuery.GetServerOS(ctx, srv);
        }

        public TServerAddress(char[] server, char[] context, char[] eqmName, char[] fecName, IPAddress ipAddr, int portOffset)
        {
            srv = (server == null) ? "" : new string(server);
            ctx = (context == null) ? "" : new string(context);
            eqm = (eqmName == null) ? "" : new string(eqmName);
            fec = (fecName == null) ? "" : new string(fecName);
            ip = ipAddr;
            po = portOffset;
            os = TQuery.GetServerOS(ctx, srv);
        }

        public string GetServer()
        {
            return StrUtils.Trim(srv);
        }

        /// <summary>
        /// Changing the server or context does not look up the OS again.
        /// </summary>
        public void SetServer(string serverName)
        {
            srv = (serverName == null) ? "" : new string(serverName.ToCharArray());
        }

        public string GetContext()
        {
            return StrUtils.Trim(ctx);
        }

        public void SetContext(string context)
        {
            ctx = (context == null) ? "" : new string(context.ToCharArray());
        }

        public string GetEqm()
        {
            return StrUtils.Trim(eqm);
        }

        public string GetFec()
        {
            return StrUtils.Trim(fec);
        }

        public IPAddress GetIpAddress()
        {
            return ip;
        }

        public int GetPortOffset()
        {
            return po;
        }

        public string GetOs()
        {
            return StrUtils.Trim(os);
        }

        public bool isDoocsSrv()
        {
            // The match on the trimmed name is exact and case-sensitive.
            return StrUtils.Trim(eqm).Equals("DCSEQM");
        }
    }
}
