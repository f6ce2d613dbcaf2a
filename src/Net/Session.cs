/*
 * Matches outgoing requests to their replies over a connection that can be swapped, and answers
 * requests from the peer. Request numbers each packet and keeps its callback in Pending. A Reply
 * with that number, a failed send, or a change or loss of the connection removes the callback and
 * posts it to the Dispatcher, so each callback runs at most once. Other packets from the current
 * connection are posted to the Dispatcher and handed to OnRequestProc, whose reply goes back on
 * the same connection. Dispatcher must be set before any callback or packet arrives.
 */
using System.Collections.Generic;

namespace Net
{
    // 세션: 연결(SessionNet) 위에서 요청과 응답을 주고받는다
    // 콜백과 요청 처리는 Dispatcher 의 스레드에서 실행
    public class Session
    {
        public int SessionID;
        public Dispatcher Dispatcher;

        SessionNet _Net;
        int RequestNo;
        Dictionary<int, System.Action<bool, int, byte[]>> Pending = new Dictionary<int, System.Action<bool, int, byte[]>>();

        // 연결을 정하면 그 연결의 패킷과 끊김은 이 세션으로 온다
        // 이전 연결로 보낸 요청은 실패
        public SessionNet Net
        {
            get { return _Net; }
            set
            {
                // Every change, including to null, fails all pending requests, because their
                // replies can no longer come on the new connection.
                if (_Net != value)
                    Fail();
                _Net = value;
                if (value == null)
                    return;

                value.OnReceive = (code, no, v, data) =>
                {
                    // Replies are matched here on the IO thread, which is why Pending is locked;
                    // only the callback itself is posted to the Dispatcher.
                    if (code == PacketCode.Reply)
                        Answer(no, true, v, data);
                    else if (_Net == value)
                        Dispatcher.Invoke(() => Receive(value, code, no, v, data));
                };
                value.OnClose = () => Dispatcher.Invoke(() =>
                {
                    // The check keeps a late close of an old connection from clearing a newer one
                    // that was set in the meantime.
                    if (_Net == value)
                        Net = null;
                });
            }
        }

        // 응답 데이터, 실패하면 null
        public void Request(byte[] data, System.Action<byte[]> callback)
        {
            Request(PacketCode.Request, 0, data, callback == null ? null : (ok, value, res) => callback(res));
        }

        // callback(ok, value, data): 연결이 없거나 실패하거나 응답 전에 끊기면 ok 는 false
        public void Request(PacketCode code, int value, byte[] data, System.Action<bool, int, byte[]> callback)
        {
            SessionNet net = _Net;
            int no;
            lock (Pending)
            {
                // Numbers start at 1 and are taken even without a callback, so every packet gets
                // its own number for the reply.
                no = ++RequestNo;
                if (callback != null)
                    Pending[no] = callback;
            }
            // A missing or failed connection answers at once with ok false, but the callback still
            // runs later on the Dispatcher, never inside this call.
            if (net == null || !net.Send(code, no, value, data))
                Answer(no, false, 0, null);
        }

        protected virtual void OnRequestProc(PacketCode code, int value, byte[] data, System.Action<int, byte[]> reply)
        {
            reply(0, null);
        }

        void Receive(SessionNet net, PacketCode code, int no, int value, byte[] data)
        {
            // 처리중에 한 응답은 처리가 끝난 뒤 보낸다 (Reconnect 는 연결을 옮긴 뒤에 응답)
            bool inside = true;
            System.Action send = null;
            // If the handler calls reply before it returns, send is only stored and runs after
            // OnRequestProc; if it replies later, the reply is sent at that moment.
            OnRequestProc(code, value, data, (v, d) =>
            {
                send = () => net.Send(PacketCode.Reply, no, v, d);
                if (!inside)
                    send();
            });
            inside = false;
            if (send != null)
                send();
        }

        void Answer(int no, bool ok, int value, byte[] data)
        {
            System.Action<bool, int, byte[]> callback;
            lock (Pending)
            {
                if (!Pending.Remove(no, out callback))
                    return;
            }
            Dispatcher.Invoke(() => callback(ok, value, data));
        }

        void Fail()
        {
            List<int> nos;
            lock (Pending)
                nos = new List<int>(Pending.Keys);
            foreach (int no in nos)
                Answer(no, false, 0, null);
        }
    }
}
