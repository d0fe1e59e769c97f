namespace BrimeDor.Shared.My {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    [global::Microsoft.VisualBasic.HideModuleName()]
    internal sealed class MySettingsProperty {
        
        [global::System.ComponentModel.Design.HelpKeywordAttribute("My.Settings")]
        internal static global::BrimeDor.Shared.My.MySettings Settings {
            get {
                return global::BrimeDor.Shared.My.MySettings.Default;
            }
        }
    }
}
