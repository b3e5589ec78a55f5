using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Mvvm;

namespace RalneRex.Collaborator.SDK.Controls
{
    /// <summary>
    /// What a CommandLink shows and does: a title with notes under it; clicking it executes
    /// WizardCommand with ID as the parameter.
    /// </summary>
    public class CommandLinkData : BindableBase
    {
        private Visibility _visibility;

        public CommandLinkData(int ID, string Title, string Notes, ICommand WizardCommand,
                               bool ShowArrow = true, bool IsVisible = true)
        {
            this.ID = ID;
            this.Title = Title;
            this.Notes = Notes;
            this.WizardCommand = WizardCommand;
            this.ShowArrow = ShowArrow;
            _visibility = IsVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public int ID { get; private set; }

        public string Title { get; private set; }

        public string Notes { get; private set; }

        public ICommand WizardCommand { get; private set; }

        public bool ShowArrow { get; private set; }

        public Visibility Visibility
        {
            get { return _visibility; }
            set { SetProperty(ref _visibility, value); }
        }
    }
}
