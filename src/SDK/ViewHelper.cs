/*
 * Declares an empty ViewHelper class with no members.
 */
using System.Windows;
using Application = System.Windows.Application;

namespace RalneRex.Collaborator.SDK
{
    public class ViewHelper
    {
        
    }
}
