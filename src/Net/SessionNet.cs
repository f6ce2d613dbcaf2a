/*
 * Frames packets over one TCP socket. Send writes a 16-byte header of length, code, number and
 * value, followed by the data, in one locked Socket.Send. Start runs a background thread that
 * reads frames and passes each to OnReceive. OnReceive and OnClose are both raised on that thread,
 * which is why Session posts its work to a Dispatcher. A failed send closes the socket and returns
 * false.
 */
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Net
{
    // TCP 연결 하나
    // 패킷: 데이터 길이(-1 이면 null), 코드, 요청 번호, 값, 데이터
    public class SessionNet
    {
        public System.Action<PacketCode, int, int, byte[]> OnReceive;  // 코드, 요청 번호, 값, 데이터 (IO 스레드)
        public System.Action OnClose;                                   // 끊김 (IO 스레드)

        Socket Socket;

        public SessionNet(Socket socket)
        {
            Socket = socket;
            Socket.NoDelay = true;
        }

        public void Start()
        {
            new Thread(Receive) { IsBackground = true }.Start();
        }

        public bool Send(PacketCode code, int no, int value, byte[] data)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // Null data is sent as length -1, so the reader can give back null instead of an empty
            // array.
            writer.Write(data == null ? -1 : data.Length);
            writer.Write((int)code);
            writer.Write(no);
            writer.Write(value);
            if (data != null)
                writer.Write(data);

            try
            {
                // The lock keeps frames sent from different threads from mixing in the stream.
                lock (Socket)
                    Socket.Send(stream.ToArray());
                return true;
            }
            catch (System.Exception)
            {
                Close();
                return false;
            }
        }

        public void Close()
        {
            Socket.Close();
        }

        void Receive()
        {
            try
            {
                BinaryReader reader = new BinaryReader(new NetworkStream(Socket));
                while (true)
                {
                    int length = reader.ReadInt32();
                    PacketCode code = (PacketCode)reader.ReadInt32();
                    int no = reader.ReadInt32();
                    int value = reader.ReadInt32();
                    byte[] data = length < 0 ? null : reader.ReadBytes(length);
                    // ReadBytes returns fewer bytes only at the end of the stream, so a short
                    // packet means the peer closed partway through it.
                    if (data != null && data.Length < length)
                        break;

                    OnReceive?.Invoke(code, no, value, data);
                }
            }
            catch (System.Exception e)
            {
                // 끊김이나 Close 가 아니면 오류
                if (!(e is IOException || e is System.ObjectDisposedException))
                    Util.Logger.Error(e.ToString());
            }
            // Every way out of the loop ends here, so OnClose is raised once per reader thread.
            Close();
            OnClose?.Invoke();
        }
    }
}
