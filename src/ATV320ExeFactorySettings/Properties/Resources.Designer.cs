namespace ATV320ExeFactorySettings.Properties {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ATV320ExeFactorySettings.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressource à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à The factory settings parameters will be loaded to the drive. {0}This operation will erase your existing settings. {0}{0}Are you sure to proceed?.
        /// </summary>
        internal static string AskForFactorySettings {
            get {
                return ResourceManager.GetString("AskForFactorySettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à No error.
        /// </summary>
        internal static string ErrorNoError {
            get {
                return ResourceManager.GetString("ErrorNoError", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à User settings loaded offline.
        /// </summary>
        internal static string ErrorOfflineFactorySettings {
            get {
                return ResourceManager.GetString("ErrorOfflineFactorySettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à User settings loaded.
        /// </summary>
        internal static string ErrorOnlineFactorySettings {
            get {
                return ResourceManager.GetString("ErrorOnlineFactorySettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Zallanex error detected.
        /// </summary>
        internal static string ErrorZallanex {
            get {
                return ResourceManager.GetString("ErrorZallanex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmation.
        /// </summary>
        internal static string FACTORY_SETTINGS_CONFIRMATION_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("FACTORY_SETTINGS_CONFIRMATION_DIALOG_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Restore factory settings.
        /// </summary>
        internal static string FACTORY_SETTINGS_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("FACTORY_SETTINGS_DIALOG_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Operation result.
        /// </summary>
        internal static string FACTORY_SETTINGS_RESULT_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("FACTORY_SETTINGS_RESULT_DIALOG_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Parameter update; Please wait....
        /// </summary>
        internal static string FCSCurrentOperationLabel {
            get {
                return ResourceManager.GetString("FCSCurrentOperationLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à warning.
        /// </summary>
        internal static string FCSWarningLabel {
            get {
                return ResourceManager.GetString("FCSWarningLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Launch.
        /// </summary>
        internal static string Launch {
            get {
                return ResourceManager.GetString("Launch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à This operation erases existing settings and may result in unintended equipment operation.
        ///Do not use this tool without fully understanding all functions and settings of that equipment.
        ///Failure to follow this instruction can result in death, serious injury or damaged equipment..
        /// </summary>
        internal static string Message_DangerDialogBody {
            get {
                return ResourceManager.GetString("Message_DangerDialogBody", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à This operation erases existing settings and may result in unintended equipment operation.
        ///Do no use this tool is for Standard equipment.
        ///Failure to follow this instruction can result in death, serious injury or damaged equipment..
        /// </summary>
        internal static string Message_DangerDialogBody_Bundle {
            get {
                return ResourceManager.GetString("Message_DangerDialogBody_Bundle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à The drive may store a state radically different from  factory settings one. Do not use this tool without fully understanding all functions and settings of that equipment..
        /// </summary>
        internal static string Message_DangerDialogFailure {
            get {
                return ResourceManager.GetString("Message_DangerDialogFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Restore of factory settings.
        /// </summary>
        internal static string Message_DangerDialogHeader {
            get {
                return ResourceManager.GetString("Message_DangerDialogHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ATTENTION.
        /// </summary>
        internal static string Message_DangerTitle {
            get {
                return ResourceManager.GetString("Message_DangerTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ATVLogic Application found...
        /// </summary>
        internal static string WARN_ON_ATVLOGIC_PROGRAM_FOUND {
            get {
                return ResourceManager.GetString("WARN_ON_ATVLOGIC_PROGRAM_FOUND", resourceCulture);
            }
        }
    }
}
