/*
 * Accepts TCP connections on every IPv4 interface at the given port and wraps each accepted socket
 * in a SessionNet and a ServerSession, which are kept in Sessions. Start binds and listens, then
 * RepeatAccept keeps at most one BeginAccept pending and re-arms it from each callback until Close
 * sets Listener to null. Session creation is passed to Dispatcher.Invoke, and Update forwards to
 * Dispatcher.Update. Every session receives the same Dispatcher, and it uses GetSession and
 * RemoveSession during Connect and Reconnect.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Net
{
    public class Server 
    {
        /// <summary>
        /// Called by ServerSession when a Connect packet is handled, after the new SessionID is
        /// set, not when the socket is accepted.
        /// </summary>
        public System.Action<ServerSession> OnConnect;

        Socket Listener;
        EndPoint EP;

        Dispatcher Dispatcher = null;

        List<ServerSession> Sessions = new List<ServerSession>();


        public Server()
        {
            Dispatcher = new Dispatcher();
        }
        public void Update()
        {
            Dispatcher.Update();
        }

        public void Start(int port)
        {
            try
            {
                EP = new IPEndPoint(IPAddress.Any, port);
                Listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                Listener.Bind(EP);
                // Up to 100 connections can wait in the OS backlog before they are accepted.
                Listener.Listen(100);

                // BeginAccept callbacks run on thread-pool threads, so building the session and
                // adding it to Sessions are handed to the dispatcher instead of running there.
                RepeatAccept((sock) =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        SessionNet net = new SessionNet(sock);
                        ServerSession session = new ServerSession(this, net, Dispatcher);
                        Sessions.Add(session);
                    });
                });

            }
            catch (System.Exception e)
            {
                // A failed Bind or Listen closes the socket and is only logged, because Start does
                // not rethrow.
                if (Listener != null)
                    Listener.Close();
                Util.Logger.Error(e.ToString());
            }
        }
        public void Close()
        {
            // 먼저 비워야 Close 로 끝나는 accept 콜백이 EndAccept 를 부르지 않는다
            Socket listener = Listener;
            Listener = null;
            listener.Close();
        }

        void RepeatAccept(System.Action<Socket> callback)
        {
            try
            {
                Listener.BeginAccept((ar) =>
                {
                    Socket listener = Listener;
                    // Null means Close has run, so returning without re-arming ends the accept
                    // loop.
                    if (listener == null)
                        return;

                    try
                    {
                        Socket sock = listener.EndAccept(ar);
                        if (callback != null)
                            callback(sock);
                    }
                    catch (System.Exception e)
                    {
                        Util.Logger.Error(e.ToString());
                    }

                    // The loop re-arms even after a logged EndAccept failure, so one bad
                    // connection does not stop listening.
                    RepeatAccept(callback);

                }, null);

            }
            catch (System.Exception e)
            {
                Util.Logger.Error(e.ToString());
            }
        }
        public ServerSession GetSession(int sessionid)
        {
            // Linear search that returns null when no session has the id.
            return Sessions.Find((s) =>
            {
                return s.SessionID == sessionid;
            });
        }

        public void RemoveSession(ServerSession session)
        {
            Sessions.Remove(session);
        }


    }
}
