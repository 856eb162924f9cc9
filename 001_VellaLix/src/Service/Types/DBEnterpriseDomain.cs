/*
 * Keeps an enterprise domain together with whether it should be remembered.
 */
namespace VellaLix.Service.Types
{
    public class DBEnterpriseDomain
    {
        private string mDomain = string.Empty;

        public string Domain
        {
            get { return mDomain; }
            set { mDomain = value; }
        }

        public bool RememberDomain = false;

        public DBEnterpriseDomain()
        {

        }

        public DBEnterpriseDomain(string domain, bool rememberDoamin)
        {
            RememberDomain = rememberDoamin;
            // When remembering is off, the given domain is dropped and Domain stays empty; a null
            // domain also becomes empty.
            if (RememberDomain)
                mDomain = domain != null ? domain : string.Empty;
        }
    }
}
