/*
 * Holds constants shared by the wizard and its installer.
 */
namespace TierDeveloper.TemplateManager
{
    abstract class TMConstants
    {
        public const string  RegistryKey = "TierDeveloper .Net 6.1";
    }
} // namespace
