namespace Cyletix
{
    /// <summary>
    /// How a running EnumeratorObject at the head of the queue treats a newly queued task of higher
    /// priority.
    /// </summary>
    public enum InterruptType
    {
        /// <summary>Keeps the head until it finishes; the new task waits behind it.</summary>
        CanContinue,
        /// <summary>Gives up the head; after an interrupt it restarts from getNewEnumerator.</summary>
        NeedRestart,
        /// <summary>Gives up the head, like NeedRestart; an interrupt cancels its current run.</summary>
        Cancel,
    }
}
