// Stand-in for the Blend SDK's Microsoft.Expression.Interactions assembly (not served by any
// registry): the two actions that the extension's XAML uses.
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Markup;
using TriggerAction = System.Windows.Interactivity.TriggerAction;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactions", "Microsoft.Expression.Interactivity.Core")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/expression/2010/interactions", "ei")]

namespace Microsoft.Expression.Interactivity.Core
{
    /// <summary>Calls the named public method of <see cref="TargetObject"/>, with no arguments or with sender and event args.</summary>
    public class CallMethodAction : TriggerAction
    {
        public static readonly DependencyProperty TargetObjectProperty =
            DependencyProperty.Register("TargetObject", typeof(object), typeof(CallMethodAction));

        public static readonly DependencyProperty MethodNameProperty =
            DependencyProperty.Register("MethodName", typeof(string), typeof(CallMethodAction));

        public object TargetObject
        {
            get { return GetValue(TargetObjectProperty); }
            set { SetValue(TargetObjectProperty, value); }
        }

        public string MethodName
        {
            get { return (string)GetValue(MethodNameProperty); }
            set { SetValue(MethodNameProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            // With no TargetObject set, this stub calls the method on the associated element's
            // DataContext, whereas the Blend SDK action falls back to the associated element
            // itself.
            object target = TargetObject ?? (AssociatedObject as FrameworkElement)?.DataContext;
            if (target == null || string.IsNullOrEmpty(MethodName))
            {
                return;
            }
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (method.Name != MethodName || method.ReturnType != typeof(void))
                {
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 0)
                {
                    method.Invoke(target, null);
                    return;
                }
                if (parameters.Length == 2 && parameters[0].ParameterType.IsInstanceOfType(AssociatedObject)
                    && (parameter == null || parameters[1].ParameterType.IsInstanceOfType(parameter)))
                {
                    method.Invoke(target, new[] { AssociatedObject, parameter });
                    return;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no method " + MethodName + " that this action can call.");
        }

        protected override Freezable CreateInstanceCore()
        {
            return new CallMethodAction();
        }
    }

    /// <summary>Sets the named property of <see cref="TargetObject"/> to <see cref="Value"/>.</summary>
    public class ChangePropertyAction : TriggerAction
    {
        public static readonly DependencyProperty TargetObjectProperty =
            DependencyProperty.Register("TargetObject", typeof(object), typeof(ChangePropertyAction));

        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.Register("PropertyName", typeof(string), typeof(ChangePropertyAction));

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(ChangePropertyAction));

        public object TargetObject
        {
            get { return GetValue(TargetObjectProperty); }
            set { SetValue(TargetObjectProperty, value); }
        }

        public string PropertyName
        {
            get { return (string)GetValue(PropertyNameProperty); }
            set { SetValue(PropertyNameProperty, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            object target = TargetObject ?? AssociatedObject;
            PropertyInfo property = target?.GetType().GetProperty(PropertyName);
            if (property == null || !property.CanWrite)
            {
                throw new ArgumentException("No writable property " + PropertyName + " to change.");
            }
            object value = Value;
            if (value != null && !property.PropertyType.IsInstanceOfType(value))
            {
                value = TypeDescriptor.GetConverter(property.PropertyType).ConvertFrom(value);
            }
            property.SetValue(target, value, null);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new ChangePropertyAction();
        }
    }
}
