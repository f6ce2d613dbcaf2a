/*
 * Keeps one Session per "address:port" key and sends typed requests over it, connecting when
 * needed. A request made while a connection is being opened is queued in Waits. Connect opens the
 * socket on a worker thread, then on the Dispatcher sets Net and sends Connect or Reconnect, and
 * Flush then releases the queue. Update must be called regularly, because connection results and
 * all callbacks run only from it.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;

// 게임 서버에 직접 접속해서 요청 (주소와 포트마다 세션 하나)
// 콜백은 Update 안에서 실행
public class RequestDirect
{
    class Session : Net.Session
    {
        public List<Action> Waits;  // 접속중에 들어온 요청
    }

    Net.Dispatcher Dispatcher = new Net.Dispatcher();
    Dictionary<string, Session> Sessions = new Dictionary<string, Session>();

    public void Update()
    {
        Dispatcher.Update();
    }

    public void Request<Req, Res>(string address, int port, Req req, Action<Res> callback) where Req : Packet.ReqBase where Res : Packet.ResBase
    {
        string key = address + ":" + port;
        Session session;
        if (!Sessions.TryGetValue(key, out session))
            Sessions[key] = session = new Session { Dispatcher = Dispatcher };

        Action send = () => NetUtil.Request<Req, Res>(session, req, callback);
        // Waits being non-null means a connect is under way, so this request waits for Flush and
        // goes out after the handshake.
        if (session.Waits != null)
            session.Waits.Add(send);
        else if (session.Net != null)
            send();
        else
        {
            // 처음이거나 끊겼으면 접속
            session.Waits = new List<Action> { send };
            Connect(session, address, port);
        }
    }

    void Connect(Session session, string address, int port)
    {
        Task.Run(() =>
        {
            Net.SessionNet net = null;
            Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            try
            {
                socket.Connect(NetUtil.GetHostAddresses(address), port);
                net = new Net.SessionNet(socket);
            }
            catch (Exception)
            {
                socket.Close();
            }

            Dispatcher.Invoke(() =>
            {
                // Net is set even when it is null, so Flush then hands each queued request to
                // Session.Request with no connection, which answers ok false.
                session.Net = net;
                if (net == null)
                {
                    Flush(session);
                    return;
                }
                net.Start();
                Hello(session);
            });
        });
    }

    // 세션 아이디가 있으면 Reconnect, 서버에 없으면 다시 Connect
    void Hello(Session session)
    {
        Net.PacketCode code = session.SessionID == 0 ? Net.PacketCode.Connect : Net.PacketCode.Reconnect;
        session.Request(code, session.SessionID, null, (ok, value, data) =>
        {
            // The server no longer has this session (value 0): the ID is cleared and a fresh
            // Connect is sent, which cannot repeat because SessionID is now 0.
            if (ok && code == Net.PacketCode.Reconnect && value == 0)
            {
                session.SessionID = 0;
                Hello(session);
                return;
            }
            if (ok && code == Net.PacketCode.Connect)
                session.SessionID = value;
            // Runs whether or not the handshake succeeded, so the queue is released in either
            // case.
            Flush(session);
        });
    }

    // 기다리던 요청을 보낸다 (연결이 없으면 실패로 응답)
    void Flush(Session session)
    {
        List<Action> waits = session.Waits;
        session.Waits = null;
        foreach (Action send in waits)
            send();
    }
}
