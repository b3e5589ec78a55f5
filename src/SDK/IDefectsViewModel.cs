using System.Collections.ObjectModel;

namespace RalneRex.Collaborator.SDK
{
    /// <summary>
    /// DefectsViewModel interface.
    /// </summary>
    public interface IDefectsViewModel : IBaseViewModel
    {
        /// <summary>
        /// Defect list.
        /// </summary>
        ObservableCollection<DefectTableItem> DefectList { get; set; }

        /// <summary>
        /// DefectCustomFields list.
        /// </summary>
        ObservableCollection<CustomFieldDescription> DefectCustomFields { get; set; }

        /// <summary>
        /// Open bug count.
        /// </summary>
        string OpenBugCount { get; set; }

        /// <summary>
        /// Fixed bug count.
        /// </summary>
        string FixedBugCount { get; set; }

        /// <summary>
        /// External bug count.
        /// </summary>
        string ExternalBugCount { get; set; }

        /// <summary>
        /// Value which indicates if opened defects are shown.
        /// </summary>
        bool IsOpenShown { get; set; }

        /// <summary>
        /// Value which indicates if fixed defects are shown.
        /// </summary>
        bool IsFixedShown { get; set; }

        /// <summary>
        /// Value which indicates if external defects are shown.
        /// </summary>
        bool IsExternalShown { get; set; }
    }
}
