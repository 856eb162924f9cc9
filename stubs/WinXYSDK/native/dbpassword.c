/* Stand-in for the native media SDK (WinXYSDK): the export GetDBPassword, which the local store
 * (DatabaseMgr, DllImport "WinXYSDK", cdecl, StringBuilder argument) calls for the database password.
 * The stand-in's databases carry no password, so it writes an empty string and returns 0. */
#if defined(_WIN32)
#define EXPORT __declspec(dllexport)
#else
#define EXPORT __attribute__((visibility("default")))
#endif

EXPORT int GetDBPassword(char *outValue)
{
    if (outValue)
        outValue[0] = '\0';
    return 0;
}
