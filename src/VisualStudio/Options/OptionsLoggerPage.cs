/*
 * Exposes five switches on an options page shown as a property grid under one category, one switch
 * for each log message type. Each setter stores the value and at once passes it to
 * Logger.EnableLoggerType for its type. The logger's filter therefore follows every assignment,
 * whether it comes from the grid or from loading stored settings.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using RalneRex.Collaborator.Api.Log;

namespace RalneRex.Collaborator.VisualStudio.Options
{
    [Guid("41382F6F-F2AA-4919-8EC3-E5C327A94D23")]
    internal class OptionsLoggerPage : DialogPage, ILoggerOptions, IProfileManager
    {
        /// <summary>
        /// These initial values match the DefaultValue attributes below: exceptions and errors are
        /// shown, and warnings, information and debug are hidden. The logger is not told about them
        /// until a setter runs, so keep the field and its attribute in step when changing a
        /// default.
        /// </summary>
        private bool _exceptions = true;
        private bool _errors = true;
        private bool _warnings = false;
        private bool _information = false;
        private bool _debug = false;

        /// <summary>
        /// This shared heading groups all five properties together in the grid.
        /// </summary>
        private const string LogMessagesCategory = "Types of Log Messages to Display";

        [Category(LogMessagesCategory)]
        [DisplayName("Exceptions")]
        [Description("Indicates whether to display exception messages")]
        [DefaultValue(true)]
        public bool EnableExceptions
        {
            get
            {
                return _exceptions;
            }
            set
            {
                _exceptions = value;
                // Setting false turns this type off in the logger. The same pattern repeats for
                // each property below, each with its own message type.
                Logger.EnableLoggerType(_exceptions, LogMessageType.EXCEPTION);
            }
        }

        [Category(LogMessagesCategory)]
        [DisplayName("Errors")]
        [Description("Indicates whether to display error messages")]
        [DefaultValue(true)]
        public bool EnableErrors
        {
            get
            {
                return _errors;
            }
            set
            {
                _errors = value;
                Logger.EnableLoggerType(_errors, LogMessageType.ERROR);
            }
        }

        [Category(LogMessagesCategory)]
        [DisplayName("Warnings")]
        [Description("Indicates whether to display warning messages")]
        [DefaultValue(false)]
        public bool EnableWarnings
        {
            get
            {
                return _warnings;
            }
            set
            {
                _warnings = value;
                Logger.EnableLoggerType(_warnings, LogMessageType.WARNING);
            }
        }

        [Category(LogMessagesCategory)]
        [DisplayName("Information")]
        [Description("Indicates whether to display information messages")]
        [DefaultValue(false)]
        public bool EnableInformation
        {
            get
            {
                return _information;
            }
            set
            {
                _information = value;
                Logger.EnableLoggerType(_information, LogMessageType.INFO);
            }
        }

        [Category(LogMessagesCategory)]
        [DisplayName("Debug")]
        [Description("Indicates whether to display debug messages")]
        [DefaultValue(false)]
        public bool EnableDebug
        {
            get
            {
                return _debug;
            }
            set
            {
                _debug = value;
                Logger.EnableLoggerType(_debug, LogMessageType.DEBUG);
            }
        }
    }
}
