/*
 * Exercises the TCP request layer over loopback. A Net.Server answers Login requests through
 * NetUtil.PacketProc, and either a RequestDirect client or a bare Net.Session talks to it. Both
 * sides move forward only when their Update methods are called, which Pump repeats until a
 * condition holds. The tests cover a normal reply, a session outliving a dropped connection, a
 * fresh session once the server has forgotten the old one, the ErrorNetwork reply when nothing
 * listens, and a request sent without a callback reaching the server.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;

public class NetTests
{
    static int FreePort()
    {
        // Port 0 lets the OS pick an unused port, and the listener is stopped at once so that port
        // is free for the test to use.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // 조건이 맞을 때까지 서버와 클라이언트를 돌린다 (5초 제한)
    static void Pump(Func<bool> done, params Action[] updates)
    {
        // The timeout is checked before every round, so a condition that never turns true fails
        // with "timeout" instead of hanging. The 1 ms sleep keeps the loop from spinning.
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.ElapsedMilliseconds < 5000, "timeout");
            foreach (Action update in updates)
                update();
            Thread.Sleep(1);
        }
    }

    // 게임 서버처럼 OnConnect 에서 Login 을 PacketProc 로 답하게 한다 (UID: 답한 세션의 아이디)
    static Net.Server StartServer(int port, List<Net.ServerSession> connects, List<string> received)
    {
        Net.Server server = new Net.Server();
        // Each new connection is appended to connects, so tests can count sessions and reach the
        // latest through connects[^1].
        server.OnConnect = (session) =>
        {
            connects.Add(session);
            // Each request body is read as UTF-8 and logged into received, then passed to
            // PacketProc together with a lambda that builds the Login reply.
            session.OnRequest = (data, reply) =>
            {
                string reqstr = Encoding.UTF8.GetString(data);
                received.Add(reqstr);
                // UID carries the answering session's id and ServerTime carries the length of ID,
                // so the client can see which session replied; the ID "0101" gives 4.
                reply(Encoding.UTF8.GetBytes(NetUtil.PacketProc<Packet.Login.Req, Packet.Login.Res>(reqstr,
                    (req) => new Packet.Login.Res { UID = session.SessionID, ServerTime = req.ID.Length })));
            };
        };
        server.Start(port);
        return server;
    }

    [Fact]
    public void LoginIsAnsweredAndTheSessionOutlivesItsConnection()
    {
        int port = FreePort();
        List<Net.ServerSession> connects = new List<Net.ServerSession>();
        Net.Server server = StartServer(port, connects, new List<string>());
        RequestDirect client = new RequestDirect();

        Packet.Login.Res res = null;
        Action login = () =>
        {
            // res is cleared before each request, so Pump waits for this reply and not the
            // previous one.
            res = null;
            client.Request<Packet.Login.Req, Packet.Login.Res>("localhost", port, new Packet.Login.Req { ID = "0101" }, (r) => res = r);
            Pump(() => res != null, server.Update, client.Update);
        };
        // 연결이 끊긴 것을 양쪽이 알 때까지
        Action drop = () =>
        {
            // net is kept so that Pump can wait until the server side no longer holds that
            // connection on the session.
            Net.SessionNet net = connects[^1].Net;
            net.Close();
            Pump(() => connects[^1].Net != net, server.Update, client.Update);
            // The client then runs alone for 200 ms so it also sees the closed connection before
            // the next login.
            Stopwatch watch = Stopwatch.StartNew();
            Pump(() => watch.ElapsedMilliseconds > 200, client.Update);
        };

        login();
        Assert.Equal(0, res.ResCode);
        Assert.Equal("OK", res.ResMsg);
        Assert.Equal(4, res.ServerTime);
        Net.ServerSession first = Assert.Single(connects);
        Assert.NotEqual(0, first.SessionID);
        Assert.Equal(first.SessionID, res.UID);
        Assert.Same(first, server.GetSession(first.SessionID));

        // Reconnect 로 같은 세션이 이어서 답한다
        drop();
        login();
        Assert.Equal(0, res.ResCode);
        Assert.Equal(first.SessionID, res.UID);
        // connects still has one entry, so no new OnConnect happened and the old session answered.
        Assert.Single(connects);
        Assert.NotNull(first.Net);

        // 서버가 모르는 아이디: Reconnect 는 0, 클라이언트는 다시 Connect
        server.RemoveSession(first);
        drop();
        login();
        Assert.Equal(0, res.ResCode);
        Assert.Equal(2, connects.Count);
        Assert.NotEqual(first.SessionID, connects[1].SessionID);
        Assert.Equal(connects[1].SessionID, res.UID);
        server.Close();
    }

    [Fact]
    public void NoServerAnswersErrorNetwork()
    {
        RequestDirect client = new RequestDirect();
        Packet.Login.Res res = null;
        // FreePort released this port, so the connect fails, yet the callback still runs with
        // ErrorNetwork in ResCode and its name in ResMsg.
        client.Request<Packet.Login.Req, Packet.Login.Res>("localhost", FreePort(), new Packet.Login.Req { ID = "a" }, (r) => res = r);
        Pump(() => res != null, client.Update);
        Assert.Equal((int)Result.ErrorNetwork, res.ResCode);
        Assert.Equal("ErrorNetwork", res.ResMsg);
    }

    [Fact]
    public void NotifyReachesTheServer()
    {
        int port = FreePort();
        List<Net.ServerSession> connects = new List<Net.ServerSession>();
        List<string> received = new List<string>();
        Net.Server server = StartServer(port, connects, received);

        IPAddress address = NetUtil.GetHostAddresses("localhost");
        Assert.True(IPAddress.IsLoopback(address));
        Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
        socket.Connect(address, port);
        // A bare session needs a Dispatcher to run its callbacks and a started SessionNet over the
        // connected socket.
        Net.Session session = new Net.Session { Dispatcher = new Net.Dispatcher(), Net = new Net.SessionNet(socket) };
        session.Net.Start();
        int id = 0;
        // The value in the Connect reply is the new session id, and id stays 0 until it arrives,
        // which is what Pump waits on.
        session.Request(Net.PacketCode.Connect, 0, null, (ok, value, data) => id = value);
        Pump(() => id != 0, server.Update, session.Dispatcher.Update);

        // This overload takes no callback, so delivery is confirmed through the server's received
        // list instead.
        NetUtil.Request<Packet.Login.Req>(session, new Packet.Login.Req { ID = "notify" });
        Pump(() => received.Count > 0, server.Update, session.Dispatcher.Update);
        Assert.Contains("\"notify\"", received[0]);
        Assert.Equal(id, connects[0].SessionID);
        session.Net.Close();
        server.Close();
    }
}
