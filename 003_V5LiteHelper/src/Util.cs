/*
 * Reads the executing assembly's GuidAttribute once, at type initialization, and exposes its value
 * as a string.
 */
using System.Reflection;

namespace V5LiteHelper
{
    public class Util
    {
        /// <summary>
        /// If the assembly has no GuidAttribute, GetValue(0) on the empty array throws during type
        /// initialization.
        /// </summary>
        public static readonly string ApplicationGUID = ((System.Runtime.InteropServices.GuidAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), false).GetValue(0)).Value.ToString();
    }
}
