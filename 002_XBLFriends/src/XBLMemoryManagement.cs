namespace XBLFriends
{
    public class XBLMemoryManagement
    {
        public void FlushMemory() { }
    }
}
