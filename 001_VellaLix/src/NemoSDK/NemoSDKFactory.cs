/*
 * Creates the facade: the host program's one way in (NemoSDKImpl is internal).
 */
namespace NemoSDK
{
    public static class NemoSDKFactory
    {
        /// <summary>
        /// Creates the service over appDataPath (its logs go there) as an app SDK device; every result reaches
        /// callback. One facade a process: the service underneath is a single instance.
        /// </summary>
        public static INemoSDK Create(INemoSDKCallback callback, string appDataPath)
        {
            return new NemoSDKImpl(callback, appDataPath);
        }
    }
}
