// Namespaces that files of this library import while nothing of them is used yet.
namespace VellaLix.Utils.String { }
namespace VellaLix.Module.Language { }
namespace VellaLix.Extensions { }
namespace ElraLin { }
namespace conference.sip.proxy { }
namespace VellaLix.Module.ThreadsTrace { }
namespace VellaLix.Config { }
namespace VellaLix.IPNcService { }
namespace VellaLix.Model { }
namespace VellaLix.Foundation.PlatformService { }
namespace VellaLix.Service.RestAPI.Notification.SMSMessage { }
namespace VellaLix.ClientEngine.UI.Models { }
namespace SnlDataReportSDK { }
namespace VellaLix.Module.Notify { }
