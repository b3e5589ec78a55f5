// Stand-in for the Blend SDK's System.Windows.Interactivity assembly (not served by any registry):
// only the triggers, actions and behaviours that the extension's XAML and code use.
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/expression/2010/interactivity", "i")]

namespace System.Windows.Interactivity
{
    /// <summary>Something that can be attached to one element at a time.</summary>
    public abstract class AttachableBase : Animatable
    {
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (AssociatedObject == dependencyObject)
            {
                return;
            }
            if (AssociatedObject != null)
            {
                throw new InvalidOperationException("Already attached to another element.");
            }
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null)
            {
                return;
            }
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }

    /// <summary>A collection that attaches its items to the element it is attached to.</summary>
    public class AttachableCollection<T> : FreezableCollection<T> where T : AttachableBase
    {
        private DependencyObject _associatedObject;

        public AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        internal void Attach(DependencyObject dependencyObject)
        {
            _associatedObject = dependencyObject;
            foreach (T item in this)
            {
                item.Attach(dependencyObject);
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    item.Detach();
                }
            }
            if (e.NewItems != null && _associatedObject != null)
            {
                foreach (T item in e.NewItems)
                {
                    item.Attach(_associatedObject);
                }
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new AttachableCollection<T>();
        }
    }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }
    }

    public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerActionCollection();
        }
    }

    public sealed class BehaviorCollection : AttachableCollection<AttachableBase>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }

    /// <summary>Holds the triggers and behaviours attached to an element: <c>i:Interaction.Triggers</c>.</summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
                behaviors.Attach(obj);
            }
            return behaviors;
        }

        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                obj.SetValue(TriggersProperty, triggers);
                triggers.Attach(obj);
            }
            return triggers;
        }
    }

    /// <summary>Runs its actions when it fires.</summary>
    [ContentProperty("Actions")]
    public abstract class TriggerBase : AttachableBase
    {
        private static readonly DependencyProperty ActionsProperty =
            DependencyProperty.Register("ShadowActions", typeof(TriggerActionCollection), typeof(TriggerBase));

        protected TriggerBase()
        {
            SetValue(ActionsProperty, new TriggerActionCollection());
        }

        public TriggerActionCollection Actions
        {
            get { return (TriggerActionCollection)GetValue(ActionsProperty); }
        }

        protected override void OnAttached()
        {
            Actions.Attach(AssociatedObject);
        }

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }
    }

    /// <summary>Fires when the named event of the element (by default <c>Loaded</c>) is raised.</summary>
    public class EventTrigger : TriggerBase
    {
        private Delegate _handler;
        private EventInfo _event;

        public string EventName { get; set; } = "Loaded";

        protected override void OnAttached()
        {
            base.OnAttached();
            // The event is looked up only on the associated element, whereas the Blend SDK trigger
            // can also listen on another object named by SourceObject or SourceName, which this
            // stub does not offer.
            _event = AssociatedObject.GetType().GetEvent(EventName);
            if (_event == null)
            {
                throw new ArgumentException("The element has no event named " + EventName + ".");
            }
            MethodInfo onEvent = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, onEvent);
            _event.AddEventHandler(AssociatedObject, _handler);
        }

        protected override void OnDetaching()
        {
            _event.RemoveEventHandler(AssociatedObject, _handler);
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new EventTrigger();
        }
    }

    /// <summary>Something a trigger does.</summary>
    public abstract class TriggerAction : AttachableBase
    {
        /// <summary>
        /// This stub always invokes the action, whereas the Blend SDK's CallInvoke skips an action
        /// whose IsEnabled is false; this stub has no IsEnabled.
        /// </summary>
        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);
    }

    /// <summary>A behaviour attached to an element of type <typeparamref name="T"/>.</summary>
    public abstract class Behavior<T> : AttachableBase where T : DependencyObject
    {
        protected new T AssociatedObject
        {
            // Here an element that is not a T only fails at this cast, with an
            // InvalidCastException on first access, whereas the Blend SDK behaviour rejects such
            // an element when it is attached.
            get { return (T)base.AssociatedObject; }
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
