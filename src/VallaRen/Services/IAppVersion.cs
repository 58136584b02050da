/*
 * Declares one method that returns the app version as a string.
 */
namespace VallaRen.Services
{
    using VallaRen.Models;

    public interface IAppVersion
    {
        string getVersion();
    }
}
