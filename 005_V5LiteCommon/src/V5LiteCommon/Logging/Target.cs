/*
 * Empty base type for log destinations, which FileTarget extends.
 */
namespace V5LiteCommon.Logging
{
    public class Target
    {
    }
}
