using System.Reflection;
using System.Runtime.InteropServices;

namespace V5LiteConnection
{
    /// <summary>
    /// This struct contains constant value.
    /// </summary>
    public struct Consts
    {
        private static string ConnectionGUID
        {
            get
            {
                // Requires a GuidAttribute on this assembly; without one GetValue(0) throws and
                // the static initializer of Consts fails.
                return ((GuidAttribute)(Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), false).GetValue(0))).Value.ToString();
            }
        }

        /// <summary>
        /// Base address for connection - ServerApplication.
        /// </summary>
        public static string BaseAddress = string.Format("net.pipe://localhost/MeetingV5/{0}", ConnectionGUID);
    }
}
