/*
 * Works out which color theme the IDE is using and caches it in the static CurrentTheme.
 * ThemeChangedFireEvent drives the chain: it resets to Unknown and calls GetCurrentTheme, which
 * takes a theme id from GetThemeId and maps it to the enum by looking for one of three GUID
 * strings inside it. GetThemeId picks its source by the IDE's major version: the read-only
 * settings store for version 12, or the CurrentSettings .vssettings XML file on disk for versions
 * 14 and 15. Callers must invoke ThemeChangedFireEvent before reading CurrentTheme, which
 * otherwise holds the enum default, Unknown.
 */
using Microsoft.VisualStudio.Shell;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Win32;
using System.Windows.Media;
using EnvDTE;
using System.Windows;
using Microsoft.VisualStudio.Shell.Settings;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.VisualStudio.Utils
{
    class ColorThemeManager
    {
        private const string LIGHT_GUID_STRING = "de3dbbcd-f642-433c-8353-8f1df4370aba";
        private const string DARK_GUID_STRING = "1ded0138-47ce-435e-84ef-9ec1f439b749";
        private const string BLUE_GUID_STRING = "a4d6a176-b948-4b29-8c66-53c97a1ed7d0";
        private const string REGISTRY_CATEGORY_NAME = "General";
        private const string REGISTRY_THEME_PROPERTY_NAME = "CurrentTheme";

        public enum VsTheme
        {
            Unknown,
            Light,
            Dark,
            Blue
        };

        public static VsTheme CurrentTheme { get; set; }

        /// <summary>
        /// Reads General\CurrentTheme under the IDE's registry root in HKCU. It returns null when
        /// the key is absent and an empty string when only the value is absent.
        /// </summary>
        private static string GetThemeId_vs2013_byRegistry(DTE dte)
        {
            string registryPath = string.Format("{0}\\{1}", dte.RegistryRoot, REGISTRY_CATEGORY_NAME);
            using (RegistryKey userRoot = Registry.CurrentUser.OpenSubKey(registryPath))
            {
                if (userRoot != null)
                {
                    return (string)userRoot.GetValue(REGISTRY_THEME_PROPERTY_NAME, string.Empty);
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the same General/CurrentTheme entry through the read-only Configuration-scope
        /// settings store, defaulting to an empty string. The DTE object serves as the OLE service
        /// provider that the settings manager needs.
        /// </summary>
        private static string GetThemeId_vs2013_bySettings(DTE dte)
        {
            ShellSettingsManager manager = new ShellSettingsManager(new ServiceProvider((Microsoft.VisualStudio.OLE.Interop.IServiceProvider)dte));
            Microsoft.VisualStudio.Settings.SettingsStore store = manager.GetReadOnlySettingsStore(Microsoft.VisualStudio.Settings.SettingsScope.Configuration);
            string theme = store.GetString(REGISTRY_CATEGORY_NAME, REGISTRY_THEME_PROPERTY_NAME, "");
            return theme;
        }

        /// <summary>
        /// Builds &lt;profile&gt;\Documents\Visual Studio 2015 or 2017\Settings\, adding exp\ when
        /// the IDE was started with /rootSuffix exp, then reads the Theme element's Id attribute
        /// from the settings XML. Returns null when the folder, the file or the element is missing.
        /// </summary>
        private static string GetThemeId_vs2015_bySettings(DTE dte, int version)
        {
            string themeId = null;

            string userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

            string settingsPath = string.Format(@"\Documents\Visual Studio {0}\", version == 15 ? "2017" : "2015");
            settingsPath += @"Settings\";
            string cmdLine = dte.CommandLineArguments;
            if (!string.IsNullOrEmpty(cmdLine) && cmdLine.Contains(@"/rootSuffix exp"))
            {
                settingsPath += @"exp\";
            }
            string settingsRootPath = userProfile + settingsPath;
            if (!Directory.Exists(settingsRootPath))
            {
                return themeId;
            }

            string currentSettingsPath = settingsRootPath + "CurrentSettings.vssettings";
            if (!File.Exists(currentSettingsPath))
            {
                // Falls back to the first file named like CurrentSettings*.vssettings when the
                // exact name is absent.
                string[] fi = Directory.GetFiles(settingsRootPath, "CurrentSettings*.vssettings");
                if (fi.Length == 0)
                {
                    return themeId;
                }

                currentSettingsPath = fi[0];
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, the loaded XML cannot pull in external entities or DTDs.
            doc.XmlResolver = null;
            doc.Load(currentSettingsPath);
            XmlNodeList foundNodes = doc.DocumentElement.SelectNodes(@"Category[@name='Environment_Group']/Category[@name='Environment_FontsAndColors']/FontsAndColors/Theme");
            if (foundNodes.Count > 0)
            {
                themeId = foundNodes.Item(0).Attributes.GetNamedItem("Id").Value;
                themeId = themeId.ToLower();
            }

            return themeId;
        }

        private static string GetThemeId()
        {
            DTE dte = (DTE)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(DTE));
            // Takes the first run of digits, so a version string of "14.0" gives 14.
            string verStr = Regex.Match(dte.Version, @"\d+").Value;
            int ver = int.Parse(verStr);
            string themeId = string.Empty;
            switch (ver)
            {
                case 12: // 2013
                    themeId = GetThemeId_vs2013_bySettings(dte);
                    break;
                case 14: // 2015
                case 15: // 2017
                    themeId = GetThemeId_vs2015_bySettings(dte, ver);
                    break;
                default:
                    break;
            }

            // The id is lowercased because the GUID constants are lowercase and Contains compares
            // case-sensitively. Unsupported versions leave the id empty, which maps to Unknown.
            if (!string.IsNullOrEmpty(themeId))
            {
                themeId = themeId.ToLower();
            }

            return themeId;
        }

        private static VsTheme GetCurrentTheme()
        {
            string id = GetThemeId();
            if (!string.IsNullOrWhiteSpace(id))
            {
                if (id.Contains(LIGHT_GUID_STRING))
                {
                    return VsTheme.Light;
                }
                else if (id.Contains(DARK_GUID_STRING))
                {
                    return VsTheme.Dark;
                }
                else if (id.Contains(BLUE_GUID_STRING))
                {
                    return VsTheme.Blue;
                }
            }

            return VsTheme.Unknown;
        }

        public static void ThemeChangedFireEvent()
        {
            CurrentTheme = VsTheme.Unknown;
            try
            {
                CurrentTheme = GetCurrentTheme();
            }
            catch (Exception ex)
            {
                var logger = new Logger(typeof(ColorThemeManager));
                logger.LogException(ex);
            }
        }
    }
}
