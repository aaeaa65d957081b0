// Stand-in for the host program's infrastructure: its error log, its environment and its clipboard
// access. Only the members the Variable Explorer calls.
namespace BelneLia.LanroVex.Infrastructure
{
    using System;
    using System.Diagnostics;
    using Unity;

    public static class ExceptionHelper
    {
        public static void Log(Exception exception, IUnityContainer container, string applicationName, string location, bool isWarning)
        {
            string text = string.Format("{0}: {1}: {2}", applicationName, location, exception);
            if (isWarning)
            {
                Trace.TraceWarning(text);
            }
            else
            {
                Trace.TraceError(text);
            }
        }
    }

    public static class SystemEnvironment
    {
        public static string ApplicationName => AppDomain.CurrentDomain.FriendlyName;
    }
}

namespace BelneLia.WpfControls.Engineering
{
    using System.Windows;

    public static class ClipboardWrapper
    {
        public static bool ContainsData(string format) => Clipboard.ContainsData(format);

        public static object GetData(string format) => Clipboard.GetData(format);
    }
}
