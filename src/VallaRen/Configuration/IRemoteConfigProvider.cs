namespace VallaRen.Configuration
{
    using System;

    /// <summary>
    /// Source of remote settings that take priority over the bundled ones in Config.
    /// </summary>
    public interface IRemoteConfigProvider
    {
        /// <summary>
        /// Gets the value for a given property name.
        /// </summary>
        /// <value>The value of the property.</value>
        /// <param name="key">Property name.</param>
        /// <exception cref="IndexOutOfRangeException">If the property does not exist.</exception>
        string this[string key]
        {
            get;
        }

        /// <summary>
        /// Downloads the config from the remote source and activates it so it has it a available.
        /// </summary>
        /// <param name="cacheExpirationSeconds">Cache expiration in seconds.</param>
        void FetchAndActivate(int cacheExpirationSeconds);

        /// <summary>
        /// Determines if the config contains the key..
        /// </summary>
        /// <returns><c>true</c> if this instance contains key the specified key; otherwise, <c>false</c>.</returns>
        /// <param name="key">Key.</param>
        bool ContainsKey(string key);
    }
}
