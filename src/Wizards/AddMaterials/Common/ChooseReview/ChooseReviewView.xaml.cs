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
   public partial class ChooseReviewView : System.Windows.Controls.UserControl
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="ChooseReviewView"/> class.
      /// </summary>
      public ChooseReviewView()
      {
         InitializeComponent();
      }
   }
}
