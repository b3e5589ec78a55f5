using System.ComponentModel;
using System.Windows.Controls;
using RalneRex.Collaborator.Commands;
using RalneRex.Collaborator.SCM.TFS;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls.Primitives;

namespace RalneRex.Collaborator.Wizards.AddMaterials.Common.ChooseReview
{
   /// <summary>
   /// Interaction logic for ChooseReviewView.xaml
   /// </summary>
   public class ChooseReviewView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector
   {
      [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
      internal RadioButton CreateNewRadioButton;

      [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
      internal Microsoft.Expression.Interactivity.Core.CallMethodAction CreateNewRadioButtonAction;

      [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
      internal StackPanel NewReviewPanel;

      [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
      internal TextBox NewReviewNameTextBox;

      [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
      internal ComboBox _templateComboBox;

      [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
      internal RadioButton UseExistingRadioButton;

      [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
      internal Microsoft.Expression.Interactivity.Core.CallMethodAction UseExistingRadioButtonAction;

      [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
      internal DockPanel ExistingReviewsPanel;

      [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
      internal Microsoft.Expression.Interactivity.Core.CallMethodAction RefreshReviewsAction;

      [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
      internal Microsoft.Expression.Interactivity.Core.CallMethodAction ExistingReviewsDoubleClickAction;
      
      private bool _contentLoaded;

      /// <summary>
      /// Initializes a new instance of the <see cref="ChooseReviewView"/> class.
      /// </summary>
      public ChooseReviewView()
      {
         InitializeComponent();
      }

      /// <summary>
      /// InitializeComponent
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
      public void InitializeComponent()
      {
         if (_contentLoaded)
         {
            return;
         }
         _contentLoaded = true;
         System.Uri resourceLocater = new System.Uri("/CollaboratorVSExtension;component/wizards/addmaterials/common/choosereview/choosereviewview.xaml", System.UriKind.Relative);
         System.Windows.Application.LoadComponent(this, resourceLocater);
      }

      /// <summary>
      /// Connect
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCodeAttribute()]
      [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
      [SuppressMessage(
          "Microsoft.Design",
          "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
      [SuppressMessage(
          "Microsoft.Maintainability",
          "CA1502:AvoidExcessiveComplexity")]
      [SuppressMessage(
          "Microsoft.Performance",
          "CA1800:DoNotCastUnnecessarily")]
      void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
      {
         switch (connectionId)
         {
            case 1:
               this.CreateNewRadioButton = ((System.Windows.Controls.RadioButton)(target));
               return;
            case 2:
               this.CreateNewRadioButtonAction = ((Microsoft.Expression.Interactivity.Core.CallMethodAction)(target));
               return;
            case 3:
               this.NewReviewPanel = ((System.Windows.Controls.StackPanel)(target));
               return;
            case 4:
               this.NewReviewNameTextBox = ((System.Windows.Controls.TextBox)(target));
               return;
            case 5:
               this._templateComboBox = ((System.Windows.Controls.ComboBox)(target));
               return;
            case 6:
               this.UseExistingRadioButton = ((System.Windows.Controls.RadioButton)(target));
               return;
            case 7:
               this.UseExistingRadioButtonAction = ((Microsoft.Expression.Interactivity.Core.CallMethodAction)(target));
               return;
            case 8:
               this.ExistingReviewsPanel = ((System.Windows.Controls.DockPanel)(target));
               return;
            case 9:
               this.RefreshReviewsAction = ((Microsoft.Expression.Interactivity.Core.CallMethodAction)(target));
               return;
            case 10:
               this.ExistingReviewsDoubleClickAction = ((Microsoft.Expression.Interactivity.Core.CallMethodAction)(target));
               return;
         }
         this._contentLoaded = true;
      }
   }
}
