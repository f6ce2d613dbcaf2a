using System.Collections.Concurrent;

namespace Net
{
    // 아무 스레드에서 넣은 작업을 Update 를 부르는 스레드에서 차례로 실행
    public class Dispatcher
    {
        ConcurrentQueue<System.Action> Actions = new ConcurrentQueue<System.Action>();

        public void Invoke(System.Action action)
        {
            Actions.Enqueue(action);
        }

        public void Update()
        {
            // 실행중에 들어온 작업은 다음 Update 에서
            System.Action action;
            for (int count = Actions.Count; count > 0 && Actions.TryDequeue(out action); count--)
                action();
        }
    }
}
