/*
 * Converts typed Packet request and response classes to and from JsonFx JSON sent as UTF-8 bytes
 * over a Net.Session. The client-side Request overloads serialize and send, and the typed-response
 * overload decodes the reply. A null reply is replaced with a synthesized ErrorNetwork packet, so
 * the callback still gets a Res. PacketProc does the server-side half by deserializing a request,
 * running a handler and serializing its result with ResMsg filled in.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Text;
using JsonFx.Json;

public class NetUtil
{
    /// <summary>
    /// Logging is on only when ShowLog is true, and a non-empty LogKeyword limits it to exchanges
    /// whose JSON contains the keyword.
    /// </summary>
    public static bool ShowLog = false;
    public static string LogKeyword = string.Empty;

    public static IPAddress GetHostAddresses(string addr)
    {
        // Dns.GetHostAddresses throws when the lookup fails, and only an empty result returns
        // null.
        IPAddress[] addrIPs = Dns.GetHostAddresses(addr);
        if (addrIPs.Length > 0)
            return addrIPs[0];
        return null;
    }

    public static string PacketProc<Req, Res>(string reqstr, System.Func<Req, Res> callback) where Res : Packet.ResBase
    {
        // A missing handler returns an empty string, not JSON.
        if (callback == null)
            return string.Empty;

        Req req = JsonReader.Deserialize<Req>(reqstr);
        Res res = callback(req);

        // ResMsg becomes the enum name of ResCode, so (int)Result.ErrorNetwork gives
        // "ErrorNetwork", and a number with no named member gives its digits.
        res.ResMsg = ((Result)res.ResCode).ToString();

        return JsonWriter.Serialize(res);
    }

    public static void Request(Net.Session session, byte[] reqbuf)
    {
        if (session == null)
            return;
        if (reqbuf == null)
            return;

        // No response callback is passed, so the bytes are sent with no reply handled.
        session.Request(reqbuf, null);
    }

    public static void Request<Req>(Net.Session session, Req req) where Req : Packet.ReqBase
    {
        if (session == null)
            return;

        if (req == null)
            return;

        string reqstr = JsonWriter.Serialize(req);
        if (string.IsNullOrEmpty(reqstr))
            return;

        byte[] reqbuf = Encoding.UTF8.GetBytes(reqstr);
        if (reqbuf == null)
            return;

        session.Request(reqbuf, null);

        // Logged after sending and labelled Notify, because no response is awaited.
        if (ShowLog)
        {
            if (string.IsNullOrEmpty(LogKeyword) || reqstr.Contains(LogKeyword))
                Util.Logger.Log(string.Format("Notify {0}", reqstr));
        }
    }

    public static void Request<Req, Res>(Net.Session session, Req req, System.Action<Res> callback) where Req : Packet.ReqBase where Res : Packet.ResBase
    {

        if (session == null)
            return;

        if (req == null)
            return;

        string reqstr = JsonWriter.Serialize(req);
        if (string.IsNullOrEmpty(reqstr))
            return;

        byte[] reqbuf = Encoding.UTF8.GetBytes(reqstr);
        if (reqbuf == null)
            return;

        session.Request(reqbuf, (resbuf) =>
        {
            // A null buffer becomes an ErrorNetwork packet, so the callback receives a Res object
            // rather than null.
            string resstr = resbuf == null ? ErrorPacket() : Encoding.UTF8.GetString(resbuf);
            Res res = JsonReader.Deserialize<Res>(resstr);
            if (callback != null)
                callback(res);

            // Logging runs after the caller's callback, so an exception thrown there skips the
            // log.
            if (ShowLog)
            {
                if (string.IsNullOrEmpty(LogKeyword) || reqstr.Contains(LogKeyword) || resstr.Contains(LogKeyword))
                    Util.Logger.Log(string.Format("Request {0} - {1}", reqstr, resstr));
            }
        });
    }

    static string ErrorPacket()
    {
        // Only base fields are written, so a derived Res deserialized from this keeps its own
        // fields at their defaults.
        Packet.ResBase res = new Packet.ResBase();
        res.ResCode = (int)Result.ErrorNetwork;
        res.ResMsg = Result.ErrorNetwork.ToString();
        return JsonWriter.Serialize(res);
    }
}
