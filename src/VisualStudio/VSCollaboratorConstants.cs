/*
 * Numeric command IDs for the extension's two tool windows, four code-editor context actions and
 * four menu commands. The values are consecutive within each group: 257–258, 4162–4165 and
 * 4100–4103. Window IDs are uint while the others are int.
 */
namespace RalneRex.Collaborator.VisualStudio
{
    static class VSCollaboratorConstants
    {
        public const uint cmdCollaboratorWnd = 257;
        public const uint cmdCollaboratorDeveloperWnd = 258;

        public const int codeEditor_collaborator_addDefect_id = 4162;
        public const int codeEditor_collaborator_addComment_id = 4163;
        public const int codeEditor_collaborator_openCollaboratorFile_id = 4164;
        public const int codeEditor_collaborator_openUserFile_id = 4165;

        public const int collaborator_menu_add_materials_command_id = 4100;
        public const int collaborator_menu_show_scm_options_command_id = 4101;
        public const int collaborator_menu_launch_configuration_dialog_command_id = 4102;
        public const int collaborator_menu_show_tool_window_command_id = 4103;
    }
}
