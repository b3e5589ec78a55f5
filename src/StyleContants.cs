/*
 * Exposes two fixed background colour strings in hex form, one for unread items and one for open
 * defects.
 */
namespace RalneRex.Collaborator
{
    class StyleContants
    {
        public static string UnreadBackgroundColor
        {
            get
            {
                return "#ffff90";
            }
        }

        public static string OpenDefectBackgroundColor
        {
            get
            {
                return "#f9dcde";
            }
        }
    }
}
