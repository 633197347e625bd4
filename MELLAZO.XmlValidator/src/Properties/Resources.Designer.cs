namespace MELLAZO.XmlValidator.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute( "System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0" )]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute( "Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode" )]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Advanced )]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ( ( resourceMan == null ) )
                {
                    var temp = new global::System.Resources.ResourceManager( "MELLAZO.XmlValidator.Properties.Resources", typeof( Resources ).Assembly );
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute( global::System.ComponentModel.EditorBrowsableState.Advanced )]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static global::System.Drawing.Icon icoValidator
        {
            get
            {
                var obj = ResourceManager.GetObject( "icoValidator", resourceCulture );
                return ( ( global::System.Drawing.Icon )( obj ) );
            }
        }

        internal static global::System.Drawing.Bitmap imgAbout16
        {
            get
            {
                var obj = ResourceManager.GetObject( "imgAbout16", resourceCulture );
                return ( ( global::System.Drawing.Bitmap )( obj ) );
            }
        }

        internal static global::System.Drawing.Bitmap imgApplicationNew16
        {
            get
            {
                var obj = ResourceManager.GetObject( "imgApplicationNew16", resourceCulture );
                return ( ( global::System.Drawing.Bitmap )( obj ) );
            }
        }

        internal static global::System.Drawing.Bitmap imgExit16
        {
            get
            {
                var obj = ResourceManager.GetObject( "imgExit16", resourceCulture );
                return ( ( global::System.Drawing.Bitmap )( obj ) );
            }
        }

        internal static global::System.Drawing.Bitmap imgMailForward16
        {
            get
            {
                var obj = ResourceManager.GetObject( "imgMailForward16", resourceCulture );
                return ( ( global::System.Drawing.Bitmap )( obj ) );
            }
        }

        internal static global::System.Drawing.Bitmap imgNote16
        {
            get
            {
                var obj = ResourceManager.GetObject( "imgNote16", resourceCulture );
                return ( ( global::System.Drawing.Bitmap )( obj ) );
            }
        }

        internal static global::System.Drawing.Bitmap imgPdf16
        {
            get
            {
                var obj = ResourceManager.GetObject( "imgPdf16", resourceCulture );
                return ( ( global::System.Drawing.Bitmap )( obj ) );
            }
        }

        internal static string strCancel
        {
            get
            {
                return ResourceManager.GetString( "strCancel", resourceCulture );
            }
        }

        internal static string strCancelValidationQuestion
        {
            get
            {
                return ResourceManager.GetString( "strCancelValidationQuestion", resourceCulture );
            }
        }

        internal static string strError
        {
            get
            {
                return ResourceManager.GetString( "strError", resourceCulture );
            }
        }

        internal static string strInputFileFilter
        {
            get
            {
                return ResourceManager.GetString( "strInputFileFilter", resourceCulture );
            }
        }

        internal static string strInputFileMissing
        {
            get
            {
                return ResourceManager.GetString( "strInputFileMissing", resourceCulture );
            }
        }

        internal static string strLine
        {
            get
            {
                return ResourceManager.GetString( "strLine", resourceCulture );
            }
        }

        internal static string strLogFileFilter
        {
            get
            {
                return ResourceManager.GetString( "strLogFileFilter", resourceCulture );
            }
        }

        internal static string strLogFileMissing
        {
            get
            {
                return ResourceManager.GetString( "strLogFileMissing", resourceCulture );
            }
        }

        internal static string strOperationCompleted
        {
            get
            {
                return ResourceManager.GetString( "strOperationCompleted", resourceCulture );
            }
        }

        internal static string strQuestion
        {
            get
            {
                return ResourceManager.GetString( "strQuestion", resourceCulture );
            }
        }

        internal static string strStatusProcessing
        {
            get
            {
                return ResourceManager.GetString( "strStatusProcessing", resourceCulture );
            }
        }

        internal static string strStatusReady
        {
            get
            {
                return ResourceManager.GetString( "strStatusReady", resourceCulture );
            }
        }

        internal static string strValidate
        {
            get
            {
                return ResourceManager.GetString( "strValidate", resourceCulture );
            }
        }

        internal static string strValidationCompleted
        {
            get
            {
                return ResourceManager.GetString( "strValidationCompleted", resourceCulture );
            }
        }
    }
}
