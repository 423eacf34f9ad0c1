// Stand-in for Unity's Ping: no network here, so a ping never completes.
namespace UnityEngine
{
    public sealed class Ping
    {
        public Ping(string address) { }
        public bool isDone { get { return false; } }
        public int time { get { return -1; } }
    }
}
