namespace VallaRen.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using VallaRen.Extensions.Log;

    /// <summary>
    /// Holds bundled settings that remote values override; one static instance, created only by
    /// Init and read through Current.
    /// </summary>
    public class Config
    {
        public const string ConfigurationResourceName = "VallaRen.Resources.config.xml";

        public const string ServiceUrlKey = "BaseApiAddress";
        public const string AppCenteriOSKey = "AppCenteriOSKey";
        public const string AppCenterAndroidKey = "AppCenterAndroidKey";

        /// <summary>
        /// One hour, passed to the remote provider on every fetch.
        /// </summary>
        public const int CacheExpirationSeconds = 3600;

        public static readonly ILogger log = LogManager.GetLogger();

        private static Config currentConfig;

        private IRemoteConfigProvider remoteConfigProvider;

        private IDictionary<string, object> properties;

        /// <summary>
        /// Gets the current configuration.
        /// </summary>
        /// <value>The current configuration.</value>
        public static Config Current
        {
            get
            {
                // Reading Current before Init throws rather than returning a config with no
                // values.
                if (currentConfig == null)
                {
                    throw new ConfigurationNotLoadedException();
                }

                return currentConfig;
            }
        }

        /// <summary>
        /// Initializes the specified extended properties. Please, do not call Init more than one time
        /// </summary>
        /// <param name="properties">Configuration Properties.</param>
        /// <param name="remoteConfigProvider">Remote Configuration Provider.</param>
        public static void Init(IDictionary<string, object> properties, IRemoteConfigProvider remoteConfigProvider)
        {
            // Later calls return here, so their properties and provider are ignored and no second
            // fetch runs.
            if (currentConfig != null) return;

            // Bundled values are added to the caller's dictionary, which the instance then keeps
            // as its store.
            LoadProperties(properties);
            currentConfig = new Config(properties, remoteConfigProvider);
            // The fetch starts only after the instance is stored, so Current is already usable.
            currentConfig.UpdateRemoteConfig();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Config"/> class.
        /// </summary>
        /// <param name="properties">Properties Property.</param>
        /// <param name="remoteConfigProvider">Remote Configuration Provider.</param>
        private Config(IDictionary<string, object> properties, IRemoteConfigProvider remoteConfigProvider)
        {
            this.properties = properties;
            this.remoteConfigProvider = remoteConfigProvider;
        }

        /// <summary>
        /// Gets the value for a given property name.
        /// </summary>
        /// <value>The value of the property.</value>
        /// <param name="key">Property name.</param>
        /// <exception cref="IndexOutOfRangeException">If the property does not exist.</exception>
        public string this[string key]
        {
            get
            {
                // A remote key wins over the bundled value on every read.
                if (remoteConfigProvider.ContainsKey(key))
                {
                    // The remote value is copied into the local store, so the last remote value
                    // read overwrites the bundled one there.
                    this.properties[key] = this.remoteConfigProvider[key];
                    return this.remoteConfigProvider[key];
                }
                else
                {
                    // An unknown key fails here with the dictionary's missing-key exception; a
                    // null value throws on ToString.
                    return this.properties[key].ToString();
                }
            }
        }

        /// <summary>
        /// Loads the properties.
        /// </summary>
        private static void LoadProperties(IDictionary<string, object> Properties)
        {
            // The resource is read from the assembly that defines App.
            var assembly = typeof(App).GetTypeInfo().Assembly;
            using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(ConfigurationResourceName)))
            {
                string resourceContent = reader.ReadToEnd();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(resourceContent);
                XmlNode rootNode = xmlDoc.DocumentElement;

                // TryAdd keeps a value the caller already supplied, so passed-in properties beat
                // the bundled file. A missing element makes SelectSingleNode return null and this
                // line throw.
                Properties.TryAdd(ServiceUrlKey, rootNode.SelectSingleNode(ServiceUrlKey).InnerXml);
                Properties.TryAdd(AppCenteriOSKey, rootNode.SelectSingleNode(AppCenteriOSKey).InnerXml);
                Properties.TryAdd(AppCenterAndroidKey, rootNode.SelectSingleNode(AppCenterAndroidKey).InnerXml);
            }
        }

        /// <summary>
        /// Public so a refresh can be requested after startup.
        /// </summary>
        public void UpdateRemoteConfig()
        {
            this.remoteConfigProvider.FetchAndActivate(CacheExpirationSeconds);
        }
    }
}
