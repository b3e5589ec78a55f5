using System.Collections.ObjectModel;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Scm.Rtc.Workitems
{
    /// <summary>
    /// A model object to hold information for RTC query tree which shows available workitem queries in the project area.
    /// </summary>
    public abstract class QueryTreeItem
    {        
        /// <summary>
        /// Folders hold child items; leaves keep this collection empty.
        /// </summary>
        public ObservableCollection<QueryTreeItem> ChildQueries { get; set; }

        public abstract string Title { get; }

        public abstract string ImagePath { get; }

        public QueryTreeItem()
        {
            ChildQueries = new ObservableCollection<QueryTreeItem>();
        }        
    }

    /// <summary>
    /// A model object to hold information for RTC query tree which shows available workitem folder in the project area.
    /// </summary>
    public class QueryTreeFolder : QueryTreeItem
    {
        private string _title;

        /// <summary>
        /// Folders have only a display title and no query behind them.
        /// </summary>
        public QueryTreeFolder(string title)
        {
            _title = title;            
        }

        public override string Title
        {
            get { return _title; }
        }

        public override string ImagePath
        {
            get { return "pack://application:,,,/CollaboratorVSExtension;component/Resources/Materials/icon_folder_16px.png"; }
        }        
    }

    /// <summary>
    /// A model object to hold information for RTC query tree which shows available workitem queries in the project area.
    /// </summary>
    public class QueryTreeLeaf : QueryTreeItem
    {
        private RalneRex.Collaborator.Api.SCM.RTC.RtcQuery _rtcQuery;

        public QueryTreeLeaf(RalneRex.Collaborator.Api.SCM.RTC.RtcQuery rtcQuery)
        {
            _rtcQuery = rtcQuery;            
        }

        public override string Title 
        {
            get { return _rtcQuery.Name; }
        }   

        public override string ImagePath
        {
            get { return "pack://application:,,,/CollaboratorVSExtension;component/Resources/SCM/RTC/icon_query_workitem_16_16.gif"; }
        }

        /// <summary>
        /// Hands back the same query object the leaf wraps, so running it queries the repository
        /// each time.
        /// </summary>
        public RalneRex.Collaborator.Api.SCM.RTC.RtcQuery ToRtcQuery()
        {
            return _rtcQuery;
        }
    }
}
