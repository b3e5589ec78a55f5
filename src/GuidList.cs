/*
 * Central GUID values for the package, its command sets, menu groups and windows. Values that
 * registration attributes use are const strings, because attribute arguments must be compile-time
 * constants, and the Guid fields are parsed from such strings.
 */
using System;
using RalneRex.Collaborator;

namespace RalneRex.Collaborator
{
    /// <summary>
    /// Helper class that stores all GUIDs used across VS Integration.
    /// </summary>
    public static class GuidList
    {
        /// <summary>
        /// Package GUID used in the Guid attribute on CollaboratorPackage, which
        /// VsClientInformation also reports as the client GUID.
        /// </summary>
        public const string guid_CollaboratorIntegration
                                    = "70fddf50-5742-47f2-8f1d-d951236a9d5a";

        /// <summary>
        /// Placement target in the Review Explorer's ProvideToolWindow registration, where the
        /// explorer docks as a tab.
        /// </summary>
        public const string vsWindowKindSolutionExplorer
                = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}";

        public const string guidRalneRex_VisualStudioAddinCmdSetString
                                    = "757267fd-51ce-46a8-8aea-123a1e20cc10";

        public const string guidToolWindowPersistanceString
                                    = "d20150bf-e901-4f2a-a9d0-85e64b707be5";

        public const string c_OpenCollaboratorDeveloperWindow
                                    = "CA51B686-EF58-4B54-9036-6DB160855B1D";

        public const string guidRalneRex_VisualStudioAddinEditorFactoryString
                                    = "a50d7103-f57f-4e19-8485-4baea437faff";


        public static readonly Guid DIFF_VIEWER_EDITOR_TYPE =
            new Guid("{79D52DDF-52BC-43F1-9663-B3E85CDCA912}");

        /// <summary>
        /// Parsed from the string constants above, so the string and Guid forms cannot drift apart.
        /// </summary>
        public static readonly Guid guidRalneRex_VisualStudioAddinCmdSet =
                                            new Guid(guidRalneRex_VisualStudioAddinCmdSetString);
        public static readonly Guid guid_OpenCollaboratorDeveloperWindow =
                                            new Guid(c_OpenCollaboratorDeveloperWindow);
        public static readonly Guid guidRalneRex_VisualStudioAddinEditorFactory =
                                            new Guid(guidRalneRex_VisualStudioAddinEditorFactoryString);
        /// <summary>
        /// Menu groups for the code-editor context-menu commands and the main-menu commands
        /// registered in CollaboratorPackage.Initialize.
        /// </summary>
        public static readonly Guid codeEditor_collaborator_group
                                            = new Guid("8713CAA0-B734-4C73-B45F-89FC00ED81D4");
        public static readonly Guid collaborator_vs_toolbar_menu_group
                                            = new Guid("66B462FC-CC54-4DE6-9279-9B4FC960C785");
    };
}
