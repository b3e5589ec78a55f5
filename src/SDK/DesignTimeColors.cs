/*
 * A resource dictionary whose DesignTimeSource setter loads the given URI inside the designer and
 * a fixed common-colors dictionary at run time. The hiding Source property throws on get and set,
 * so XAML has to use DesignTimeSource.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace RalneRex.Collaborator.SDK {
	public class DesignTimeColors : ResourceDictionary {
		private const string COMMON_COLORS = "pack://application:,,,/CollaboratorVSExtension;component/Resources/ControlTemplates/CommonColors.xaml";

		public string DesignTimeSource {
			get {
				return _designTimeSource;
			}
			set {
				_designTimeSource = value;
				// The default value of the design-mode property for DependencyObject is true in
				// the designer and false at run time.
				bool isInDesignMode = (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;
				if(isInDesignMode) {
					base.Source = new Uri(_designTimeSource);
				} else {
					base.Source = new Uri(COMMON_COLORS);
				}
			}
		}

		public new Uri Source {
			get { throw new Exception("Use DesignTimeSource instead Source!"); }
			set { throw new Exception("Use DesignTimeSource instead Source!"); }
		}

		private string _designTimeSource;
	}
}
