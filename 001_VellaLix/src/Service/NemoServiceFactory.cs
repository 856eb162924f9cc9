/*
 * Builds the service object from the given settings and keeps the newest one in a static field.
 * Each create call replaces the previous instance. getNemoService hands out that instance and
 * returns null until createNemoService has run once.
 */
using VellaLix.Service.Types;

namespace VellaLix.Service
{
  public class NemoServiceFactory
  {
    private static INemoService gNemoService = null;

    public static INemoService createNemoService(INemoServiceObserver nemoObServer, string appDataPath, bool bDevEnv, WinDeviceType deviceType, int maxRecvVideoStreams = 0, bool useHwCodec = true, bool forceBaseRender = false)
    {
      NemoServiceImpl service = new NemoServiceImpl(nemoObServer, appDataPath, bDevEnv, deviceType, maxRecvVideoStreams, useHwCodec, forceBaseRender);
      gNemoService = service;
      return service;
    }

    public static INemoService getNemoService()
    {
      return gNemoService;
    }
  }
}
