namespace VellaLix.Module.DataCenter
{
    /// <summary>
    /// Carries a result out of an action run on the store's worker thread: the action sets
    /// result, and the caller reads it once sendAction has returned.
    /// </summary>
    internal class ResultWrapper<T>
    {
        public T result;
    }
}
