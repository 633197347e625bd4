namespace Shared.FeedbackClient.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Shared.FeedbackClient.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to Your e-mail address (optional):.
        /// </summary>
        internal static string strEmail {
            get {
                return ResourceManager.GetString("strEmail", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Your message:.
        /// </summary>
        internal static string strMessage {
            get {
                return ResourceManager.GetString("strMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Send.
        /// </summary>
        internal static string strSend {
            get {
                return ResourceManager.GetString("strSend", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string strCancel {
            get {
                return ResourceManager.GetString("strCancel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Send feedback.
        /// </summary>
        internal static string strTitle {
            get {
                return ResourceManager.GetString("strTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tell us what happened or what you would like to see..
        /// </summary>
        internal static string strDescription {
            get {
                return ResourceManager.GetString("strDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Please enter a message..
        /// </summary>
        internal static string strMessageMissing {
            get {
                return ResourceManager.GetString("strMessageMissing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Thank you. Your feedback has been sent..
        /// </summary>
        internal static string strSent {
            get {
                return ResourceManager.GetString("strSent", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Your feedback could not be sent..
        /// </summary>
        internal static string strSendFailed {
            get {
                return ResourceManager.GetString("strSendFailed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string strError {
            get {
                return ResourceManager.GetString("strError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Information.
        /// </summary>
        internal static string strInformation {
            get {
                return ResourceManager.GetString("strInformation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The error below is sent with your message:.
        /// </summary>
        internal static string strErrorAttached {
            get {
                return ResourceManager.GetString("strErrorAttached", resourceCulture);
            }
        }
    }
}
