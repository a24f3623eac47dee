/*
 * Reports whether FAQ and quick manual are enabled, and opens each one.
 */
namespace V5LiteHelper.Models
{
    public interface IGuidanceFeature
    {

        bool IsFAQAndQuickManualEnabled { get; }

        void OpenFAQ();

        void OpenQuickManual();

    }
}
