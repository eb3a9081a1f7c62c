namespace Troubleshooter.Properties
{
    /// <summary>
    /// The connection files of each L2 instance, relative to the program's folder when it is run
    /// from there, and the production connection URL.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ConnectionProd.xml")]
        public string ConnectionProd
        {
            get
            {
                return ((string)(this["ConnectionProd"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ConnectionPreProd.xml")]
        public string ConnectionPreProd
        {
            get
            {
                return ((string)(this["ConnectionPreProd"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ConnectionTest.xml")]
        public string ConnectionTest
        {
            get
            {
                return ((string)(this["ConnectionTest"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ConnectionDemo.xml")]
        public string ConnectionDemo
        {
            get
            {
                return ((string)(this["ConnectionDemo"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string ConnectionURL
        {
            get
            {
                return ((string)(this["ConnectionURL"]));
            }
        }
    }
}
