/*
 * Declares reading one named string value from a configured registry location.
 */
namespace EBookIntegration.Infrastructure.Services
{
    public interface IRegistryService
    {
        string Read(string keyName);
    }
}
