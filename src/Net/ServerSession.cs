/*
 * Handles the server side of the Connect, Reconnect and Request packet codes for one connection,
 * and passes every other code to Session. Connect gives the session a random non-negative id that
 * no registered session uses, fires Server.OnConnect, and replies with that id. Reconnect lets an
 * earlier session take over this new connection. Request passes the payload to OnRequest and sends
 * its result back with code 0.
 */
using UnityEngine;
using System.Security.Cryptography;

namespace Net
{
    public class ServerSession : Session
    {
        /// <summary>
        /// Gets the request payload and a reply action, and each reply is sent with code 0.
        /// </summary>
        public System.Action<byte[], System.Action<byte[]>> OnRequest;

        Server Server = null;

        /// <summary>
        /// A single cryptographic generator shared by all sessions for creating ids.
        /// </summary>
        static readonly RandomNumberGenerator SessionIDRandom = RandomNumberGenerator.Create();

        public ServerSession(Server server, SessionNet session, Dispatcher dispatcher)
        {
            Server = server;
            Net = session;
            Dispatcher = dispatcher;

            Net.Start();

        }

        protected override void OnRequestProc(PacketCode code, int value, byte[] data, System.Action<int, byte[]> callback)
        {
            switch (code)
            {
                case PacketCode.Connect:
                    OnRequestProcConnect(value, data, callback);
                    break;
                case PacketCode.Reconnect:
                    OnRequestProcReconnect(value, data, callback);
                    break;
                case PacketCode.Request:
                    OnRequestProcRequest(value, data, callback);
                    break;
                default:
                    base.OnRequestProc(code, value, data, callback);
                    break;
            }
        }
        void OnRequestProcConnect(int value, byte[] data, System.Action<int, byte[]> callback)
        {
            // The id is assigned before OnConnect fires, so handlers see the final id, and the
            // reply carries it in the int slot with no data.
            SessionID = NewSessionID();

            if (Server.OnConnect != null)
                Server.OnConnect(this);

            if (callback != null)
                callback(SessionID, null);
        }

        int NewSessionID()
        {
            byte[] buf = new byte[4];
            int id;
            do
            {
                SessionIDRandom.GetBytes(buf);
                // Masking clears the sign bit, so the bytes for -5 (0xFFFFFFFB) become 0x7FFFFFFB
                // = 2147483643, which keeps ids within 0 to int.MaxValue.
                id = System.BitConverter.ToInt32(buf, 0) & int.MaxValue;
            } while (Server.GetSession(id) != null);
            return id;
        }
        void OnRequestProcReconnect(int value, byte[] data, System.Action<int, byte[]> callback)
        {
            // value carries the id the client received from an earlier Connect, and the reply is 1
            // when that session exists and 0 when it does not.
            ServerSession session = Server.GetSession(value);
            if (session == null)
            {
                // 오류
                if (callback != null)
                    callback(0, null);
            }
            else
            {
                if (callback != null)
                    callback(1, null);

                // The old session keeps its id and state and takes this connection's Net, and the
                // temporary session created at accept is removed from the server's list.
                session.Net = this.Net;
                Server.RemoveSession(this);
            }
        }

        void OnRequestProcRequest(int value, byte[] data, System.Action<int, byte[]> callback)
        {
            if (OnRequest != null)
            {
                OnRequest(data, (res) =>
                {
                    if (callback != null)
                        callback(0, res);
                });
            }
            else
            {
                // Without a handler the request is still answered, with code 0 and no data.
                if (callback != null)
                    callback(0, null);
            }
        }
    }

}
