namespace CalvoRio.Core.Timers
{
    /// <summary>
    /// Receives the progress of a countdown; sender is the object counting down.
    /// </summary>
    public interface ICountdownFeedback
    {
        void CountdownStart(object sender);

        void CountdownNotify(object sender, ulong msRemaining, ulong msTotal);

        void CountdownStop(object sender);
    }
}
