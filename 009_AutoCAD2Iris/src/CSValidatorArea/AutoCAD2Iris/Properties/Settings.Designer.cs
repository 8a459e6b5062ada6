namespace AutoCAD2Iris.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings :
        global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public Settings()
        { }

        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e)
        { }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e)
        { }

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.DefaultSettingValueAttribute("12345")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string srid
        {
            get
            {
                return ((string)(this["srid"]));
            }
        }

        [global::System.Configuration.DefaultSettingValueAttribute("6789")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string area_code
        {
            get
            {
                return ((string)(this["area_code"]));
            }
        }
    }
}
