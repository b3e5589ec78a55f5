/*
 * View model behind the add-work-item dialog. Assigning DataModel fills RemoteSystems from the
 * server's remote-system list, keeping only systems of type Issue. The dialog then binds Reference
 * and RemoteSystem to the user's input, and Result packs the chosen system and the reference text
 * into a new ReviewRemoteSystemItem.
 */
using System.Collections.ObjectModel;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.SDK;

namespace RalneRex.Collaborator.ReviewSummaryEditor.WorkItems
{
    public class AddWorkItemDialogViewModel : ReviewBaseViewModel
    {
        private string _reference;
        private ReviewRemoteSystem _remoteSystem;
        private ObservableCollection<ReviewRemoteSystem> _remoteSystems = new ObservableCollection<ReviewRemoteSystem>();

        public AddWorkItemDialogViewModel()
            : base(false)
        {
        }


        public override ReviewDataModel DataModel
        {
            set
            {
                base.DataModel = value;
                // RemoteSystems is filled only from this setter, so it stays empty until DataModel
                // is assigned. Entries are appended to the existing collection without clearing it
                // first.
                InitItems();
            }
        }

        private void InitItems()
        {
            InitRemoteSystemItems();
        }


        private void InitRemoteSystemItems()
        {
            var remoteSystems = Server.ServerInfoService.GetRemoteSystems();
            foreach (var remoteSystem in remoteSystems)
            {
                // For example, if the server returns three systems and only one is of type Issue,
                // only that one is offered in the dialog.
                if (remoteSystem.type == ReviewRemoteSystemType.Issue)
                {
                    _remoteSystems.Add(remoteSystem);
                }
            }
        }


        /*
         * Public properties.
         */

        public string Reference
        {
            get { return _reference; }
            set { SetProperty(ref _reference, value, "Reference"); }
        }


        public ObservableCollection<ReviewRemoteSystem> RemoteSystems
        {
            get { return _remoteSystems; }
            set { SetProperty(ref _remoteSystems, value, "RemoteSystems"); }
        }


        public ReviewRemoteSystem RemoteSystem
        {
            get { return _remoteSystem; }
            set { SetProperty(ref _remoteSystem, value, "RemoteSystem"); }
        }


        /// <summary>
        /// Built anew on each read from the current property values. The reference text is stored
        /// in url unchanged.
        /// </summary>
        public ReviewRemoteSystemItem Result
        {
            get
            {
                return new ReviewRemoteSystemItem
                {
                    remoteSystem = RemoteSystem,
                    url = Reference
                };
            }
        }
    }
}
