namespace IPCommNETSlave
{
    // result of the shared memory send, peek and wait operations
    public enum ESMCResult
    {
        OK = 0,
        NotInitialized,     // the channel was not opened
        BufTooSmall,        // the message does not fit the buffer
        BufFull,            // no free space in the outgoing ring now
        BufEmpty            // no message is waiting
    }
}
