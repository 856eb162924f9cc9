// Run-time placeholder for WPF's PresentationFramework under Mono, which has no WPF: it holds only the type that
// the service's signatures name, so that Mono can load them. Copied beside the test and example binaries only;
// compilation uses the real reference assemblies. The renderer itself is not rebuilt.
namespace System.Windows
{
    public class FrameworkElement
    {
    }
}
