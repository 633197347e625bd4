namespace Shared.Core.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen vorzunehmen, bearbeiten Sie die .ResX-Datei und führen Sie ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class EnumResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal EnumResource() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Shared.Core.Properties.EnumResource", typeof(EnumResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die aktuelle Thread-CurrentUICulture-Eigenschaft für alle
        ///   Ressourcenlookuos, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Demo ähnelt.
        /// </summary>
        public static string EControlState_Demo {
            get {
                return ResourceManager.GetString("EControlState_Demo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Edit ähnelt.
        /// </summary>
        public static string EControlState_Edit {
            get {
                return ResourceManager.GetString("EControlState_Edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Layer ähnelt.
        /// </summary>
        public static string EControlState_Layer {
            get {
                return ResourceManager.GetString("EControlState_Layer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Layout ähnelt.
        /// </summary>
        public static string EControlState_Layout {
            get {
                return ResourceManager.GetString("EControlState_Layout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select ähnelt.
        /// </summary>
        public static string EControlState_Select {
            get {
                return ResourceManager.GetString("EControlState_Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Share ähnelt.
        /// </summary>
        public static string EControlState_Share {
            get {
                return ResourceManager.GetString("EControlState_Share", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Abort ähnelt.
        /// </summary>
        public static string EDialogButton_Abort {
            get {
                return ResourceManager.GetString("EDialogButton_Abort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Accept ähnelt.
        /// </summary>
        public static string EDialogButton_Accept {
            get {
                return ResourceManager.GetString("EDialogButton_Accept", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cancel ähnelt.
        /// </summary>
        public static string EDialogButton_Cancel {
            get {
                return ResourceManager.GetString("EDialogButton_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Close ähnelt.
        /// </summary>
        public static string EDialogButton_Close {
            get {
                return ResourceManager.GetString("EDialogButton_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Delete ähnelt.
        /// </summary>
        public static string EDialogButton_Delete {
            get {
                return ResourceManager.GetString("EDialogButton_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Edit ähnelt.
        /// </summary>
        public static string EDialogButton_Edit {
            get {
                return ResourceManager.GetString("EDialogButton_Edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No ähnelt.
        /// </summary>
        public static string EDialogButton_No {
            get {
                return ResourceManager.GetString("EDialogButton_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ok ähnelt.
        /// </summary>
        public static string EDialogButton_Ok {
            get {
                return ResourceManager.GetString("EDialogButton_Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Open ähnelt.
        /// </summary>
        public static string EDialogButton_Open {
            get {
                return ResourceManager.GetString("EDialogButton_Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save ähnelt.
        /// </summary>
        public static string EDialogButton_Save {
            get {
                return ResourceManager.GetString("EDialogButton_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sign ähnelt.
        /// </summary>
        public static string EDialogButton_Sign {
            get {
                return ResourceManager.GetString("EDialogButton_Sign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Variables ähnelt.
        /// </summary>
        public static string EDialogButton_Variables {
            get {
                return ResourceManager.GetString("EDialogButton_Variables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Yes ähnelt.
        /// </summary>
        public static string EDialogButton_Yes {
            get {
                return ResourceManager.GetString("EDialogButton_Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ALine ähnelt.
        /// </summary>
        public static string ELC_LayerID_AreaLine {
            get {
                return ResourceManager.GetString("ELC_LayerID_AreaLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die APoly ähnelt.
        /// </summary>
        public static string ELC_LayerID_AreaPoly {
            get {
                return ResourceManager.GetString("ELC_LayerID_AreaPoly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die VMap ähnelt.
        /// </summary>
        public static string ELC_LayerID_ViewMap {
            get {
                return ResourceManager.GetString("ELC_LayerID_ViewMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die VModel ähnelt.
        /// </summary>
        public static string ELC_LayerID_ViewModel {
            get {
                return ResourceManager.GetString("ELC_LayerID_ViewModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die VShared ähnelt.
        /// </summary>
        public static string ELC_LayerID_ViewShared {
            get {
                return ResourceManager.GetString("ELC_LayerID_ViewShared", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die WCompass ähnelt.
        /// </summary>
        public static string ELC_LayerID_WeatherCompass {
            get {
                return ResourceManager.GetString("ELC_LayerID_WeatherCompass", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die area ähnelt.
        /// </summary>
        public static string ELC_LevelID_area {
            get {
                return ResourceManager.GetString("ELC_LevelID_area", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die container ähnelt.
        /// </summary>
        public static string ELC_LevelID_container {
            get {
                return ResourceManager.GetString("ELC_LevelID_container", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die view ähnelt.
        /// </summary>
        public static string ELC_LevelID_view {
            get {
                return ResourceManager.GetString("ELC_LevelID_view", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die weather ähnelt.
        /// </summary>
        public static string ELC_LevelID_weather {
            get {
                return ResourceManager.GetString("ELC_LevelID_weather", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ARAD ähnelt.
        /// </summary>
        public static string EMessageType_ARAD {
            get {
                return ResourceManager.GetString("EMessageType_ARAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die CAPI ähnelt.
        /// </summary>
        public static string EMessageType_CAPI {
            get {
                return ResourceManager.GetString("EMessageType_CAPI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DOCU ähnelt.
        /// </summary>
        public static string EMessageType_DOCU {
            get {
                return ResourceManager.GetString("EMessageType_DOCU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die DPMT ähnelt.
        /// </summary>
        public static string EMessageType_DPMT {
            get {
                return ResourceManager.GetString("EMessageType_DPMT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PMAL ähnelt.
        /// </summary>
        public static string EMessageType_PMAL {
            get {
                return ResourceManager.GetString("EMessageType_PMAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PMV2 ähnelt.
        /// </summary>
        public static string EMessageType_PMV2 {
            get {
                return ResourceManager.GetString("EMessageType_PMV2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die PMV3 ähnelt.
        /// </summary>
        public static string EMessageType_PMV3 {
            get {
                return ResourceManager.GetString("EMessageType_PMV3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die POLL ähnelt.
        /// </summary>
        public static string EMessageType_POLL {
            get {
                return ResourceManager.GetString("EMessageType_POLL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TEAD ähnelt.
        /// </summary>
        public static string EMessageType_TEAD {
            get {
                return ResourceManager.GetString("EMessageType_TEAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TEXT ähnelt.
        /// </summary>
        public static string EMessageType_TEXT {
            get {
                return ResourceManager.GetString("EMessageType_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die WDAD ähnelt.
        /// </summary>
        public static string EMessageType_WDAD {
            get {
                return ResourceManager.GetString("EMessageType_WDAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Offline ähnelt.
        /// </summary>
        public static string EMS_Status_Offline {
            get {
                return ResourceManager.GetString("EMS_Status_Offline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Online ähnelt.
        /// </summary>
        public static string EMS_Status_Online {
            get {
                return ResourceManager.GetString("EMS_Status_Online", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unknown ähnelt.
        /// </summary>
        public static string EMS_Status_Unknown {
            get {
                return ResourceManager.GetString("EMS_Status_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Live ähnelt.
        /// </summary>
        public static string EMsMode_Live {
            get {
                return ResourceManager.GetString("EMsMode_Live", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Simulation ähnelt.
        /// </summary>
        public static string EMsMode_Simulation {
            get {
                return ResourceManager.GetString("EMsMode_Simulation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Standby ähnelt.
        /// </summary>
        public static string EMsMode_Standby {
            get {
                return ResourceManager.GetString("EMsMode_Standby", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Deployment ähnelt.
        /// </summary>
        public static string EPage_Deployment {
            get {
                return ResourceManager.GetString("EPage_Deployment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Diary ähnelt.
        /// </summary>
        public static string EPage_Diary {
            get {
                return ResourceManager.GetString("EPage_Diary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Documents ähnelt.
        /// </summary>
        public static string EPage_Documents {
            get {
                return ResourceManager.GetString("EPage_Documents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Filter ähnelt.
        /// </summary>
        public static string EPage_Filter {
            get {
                return ResourceManager.GetString("EPage_Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Log ähnelt.
        /// </summary>
        public static string EPage_Log {
            get {
                return ResourceManager.GetString("EPage_Log", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Photos ähnelt.
        /// </summary>
        public static string EPage_Photos {
            get {
                return ResourceManager.GetString("EPage_Photos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Service ähnelt.
        /// </summary>
        public static string EPage_Service {
            get {
                return ResourceManager.GetString("EPage_Service", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Situation 2D ähnelt.
        /// </summary>
        public static string EPage_Situation2D {
            get {
                return ResourceManager.GetString("EPage_Situation2D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Situation 2D/3D ähnelt.
        /// </summary>
        public static string EPage_Situation2D3D {
            get {
                return ResourceManager.GetString("EPage_Situation2D3D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Situation 3D ähnelt.
        /// </summary>
        public static string EPage_Situation3D {
            get {
                return ResourceManager.GetString("EPage_Situation3D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tactics ähnelt.
        /// </summary>
        public static string EPage_Start {
            get {
                return ResourceManager.GetString("EPage_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Tactics ähnelt.
        /// </summary>
        public static string EPage_TactEditor {
            get {
                return ResourceManager.GetString("EPage_TactEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unit diagram ähnelt.
        /// </summary>
        public static string EPage_UnitDiagram {
            get {
                return ResourceManager.GetString("EPage_UnitDiagram", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die WebBrowser ähnelt.
        /// </summary>
        public static string EPage_WebBrowser {
            get {
                return ResourceManager.GetString("EPage_WebBrowser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wiki ähnelt.
        /// </summary>
        public static string EPage_Wiki {
            get {
                return ResourceManager.GetString("EPage_Wiki", resourceCulture);
            }
        }
    }
}
