namespace Shared.Core.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Shared.Core.Properties.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LimittedQueue.
        /// </summary>
        internal static string LimittedQueue {
            get {
                return ResourceManager.GetString("LimittedQueue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Named pipe error: {0}.
        /// </summary>
        internal static string PipeError {
            get {
                return ResourceManager.GetString("PipeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The pipe server did not send the expected validation message..
        /// </summary>
        internal static string PipeInvalid {
            get {
                return ResourceManager.GetString("PipeInvalid", resourceCulture);
            }
        }
    }
}
