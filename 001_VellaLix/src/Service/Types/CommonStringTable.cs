/*
 * Holds key prefixes that keep stored local settings apart from stored account status.
 */
namespace VellaLix.Service.Types 
{
    public class CommonStringTable 
    {
        //用户设置相关的前缀
        public const string PrefixLocalSetting = "LocalSetting_";
        //用户状态相关的前缀
        public const string PrefixAccountStatus = "AccountStatus_"; 
    }
}
