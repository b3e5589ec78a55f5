/*
 * Keeps an element from consuming mouse-wheel scrolling. The preview event is marked handled, and
 * a new MouseWheel event with the same device, timestamp and delta is raised from the element.
 * That event bubbles, so an enclosing scroll viewer can still scroll.
 */
using System.Windows;
using System.Windows.Input;

using System.Windows.Interactivity;

namespace RalneRex.Collaborator.SDK {
	public sealed class IgnoreMouseWheelBehavior : Behavior<UIElement> {

		protected override void OnAttached() {
			base.OnAttached();
			AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
		}

		/// <summary>
		/// Unsubscribes before the base detach, while AssociatedObject is still set.
		/// </summary>
		protected override void OnDetaching() {
			AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
			base.OnDetaching();
		}

		void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e) {
			e.Handled = true;

			var eventArg =
				new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
			eventArg.RoutedEvent = UIElement.MouseWheelEvent;

			AssociatedObject.RaiseEvent(eventArg);
		}

	}
}
