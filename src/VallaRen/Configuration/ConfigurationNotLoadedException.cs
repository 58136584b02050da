/*
 * Config.Current throws this when it is read before Config.Init has run.
 */
namespace VallaRen.Configuration
{
    using System;

    public class ConfigurationNotLoadedException : Exception
    {
        public ConfigurationNotLoadedException()
            : base()
        {
        }
    }
}
