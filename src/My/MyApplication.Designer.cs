#pragma warning disable 1591

namespace txt_tool.My {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "8.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    internal class MyApplication : global::Microsoft.VisualBasic.ApplicationServices.ApplicationBase {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public MyApplication() {
        }
    }
}

#pragma warning restore 1591
