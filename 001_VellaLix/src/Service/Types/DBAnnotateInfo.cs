/*
 * Stores one flag telling whether annotation by others is forbidden.
 */
namespace VellaLix.Service.Types
{
    public class DbAnnotateInfo
    {
        public bool ForbidOthersAnnotate;
    }
}
