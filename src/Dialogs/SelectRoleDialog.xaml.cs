/*
 * View model and code-behind for picking a review role. Setting DataModel adds the review
 * template's role names to RoleItems, sorted by name, with the entry equal to the starting role
 * checked. Result returns the name of the first checked entry, or the starting role when none is
 * checked. The OK button only sets a true dialog result, and disposal is passed on to the
 * DataContext when it is disposable.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Mvvm;
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.Api.Json.Review;
using RalneRex.Collaborator.Api.Json.SystemAdmin;

namespace RalneRex.Collaborator.Dialogs
{
	public class SelectRoleDialogViewModel : ReviewBaseViewModel
	{
		string _role;
		public string Role
		{
			get { return _role; }
		}

		string _dialogTitle;
		public string DialogTitle
		{
			get { return _dialogTitle; }
			set { SetProperty(ref _dialogTitle, value); }
		}

		string _rolesDescription;
		public string RolesDescription
		{
			get { return _rolesDescription; }
			set { SetProperty(ref _rolesDescription, value); }
		}

		public string Result
		{
			get
			{
				// If more than one item is checked, the one earliest in sorted order wins.
				foreach(var item in _roleItems)
				{
					if(item.IsChecked)
					{
						return item.RoleName;
					}
				}
				return Role;
			}
		}

		ObservableCollection<RoleItem> _roleItems = new ObservableCollection<RoleItem>();
		public ObservableCollection<RoleItem> RoleItems
		{
			get { return _roleItems; }
			set { SetProperty(ref _roleItems, value); }
		}

		public SelectRoleDialogViewModel(string role): base(false)
		{
			_role = role;

			DialogTitle = Resources.c_title_EditRole;
			RolesDescription = Resources.c_label_EditRole_RolesDescription;
		}

		public override ReviewDataModel DataModel
		{
            set
            {
                base.DataModel = value;
			    InitItems();
            }
		}

        void InitItems()
        {
            InitRoleItems();
        }

		void InitRoleItems()
		{
			List<RoleItem> itemList = new List<RoleItem>();

			foreach(var role in DataModel.ReviewSummary.generalInfo.reviewTemplate.roles)
			{
				// The match with the starting role is exact and case-sensitive, so only an entry
				// with an identical name starts out checked.
				itemList.Add(new RoleItem { RoleName = role.name, IsChecked = Role.Equals(role.name) });
			}
			// string.Compare uses the current culture; for example, "Author" sorts before
			// "Reviewer".
			itemList.Sort((x,y) => string.Compare(x.RoleName, y.RoleName));

			CollectionsHelper.AddRange(_roleItems, itemList);
		}
	}

    /// <summary>
    /// Plain data with no change notification, so a change made to IsChecked from code after the
    /// list is shown is not pushed to the view.
    /// </summary>
    public class RoleItem
    {
        public bool IsChecked { get; set; }
        public string RoleName { get; set; }
    }
}

namespace RalneRex.Collaborator.Dialogs
{
	/// <summary>
	/// Lets the user pick one role of the review's template; OK closes it with a true result and
	/// SelectRoleDialogViewModel.Result gives the role.
	/// </summary>
	public partial class SelectRoleDialog : System.IDisposable
	{
		public SelectRoleDialog()
		{
			this.InitializeComponent();
			WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
		}

		public void Dispose()
		{
			System.IDisposable viewModel = DataContext as System.IDisposable;
			if(viewModel != null)
			{
				viewModel.Dispose();
			}
		}

		void OkButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
