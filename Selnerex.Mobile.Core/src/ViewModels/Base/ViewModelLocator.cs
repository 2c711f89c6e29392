/*
 * Keeps one instance per view model type and hands it out on request, creating it on first use.
 * The attached AutoWireViewModel property uses the same store when a page turns it on. The type's
 * name is the page's class name, minus a trailing "Page", plus "ViewModel", and the type is looked
 * for in this assembly or the page's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Selnerex.Mobile.Core.ViewModels.Base
{
    /// <summary>
    /// Gives each view model as one shared instance, so a page and the code that prepares it work
    /// on the same object. AutoWireViewModel="true" on a page sets its BindingContext to the view
    /// model named after it (MyShiftPage → MyShiftViewModel).
    /// </summary>
    public static class ViewModelLocator
    {
        /// <summary>
        /// Entries are added and never removed, so every view model lives for the rest of the app.
        /// </summary>
        private static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public static readonly BindableProperty AutoWireViewModelProperty =
            BindableProperty.CreateAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator), default(bool),
                propertyChanged: OnAutoWireViewModelChanged);

        public static bool GetAutoWireViewModel(BindableObject bindable) => (bool)bindable.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(BindableObject bindable, bool value) => bindable.SetValue(AutoWireViewModelProperty, value);

        public static T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public static object Resolve(Type viewModelType)
        {
            lock (Instances)
            {
                // The lock makes two threads asking at once get the same object.
                if (!Instances.TryGetValue(viewModelType, out var instance))
                {
                    // Activator needs a public parameterless constructor, and a view model's
                    // constructor runs only once.
                    instance = Activator.CreateInstance(viewModelType);
                    Instances[viewModelType] = instance;
                }
                return instance;
            }
        }

        private static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(newValue is bool wire) || !wire || !(bindable is Element view))
                return;

            var name = view.GetType().Name;
            // "MyShiftPage" becomes "MyShiftViewModel"; a class not ending in "Page", such as
            // "Foo", becomes "FooViewModel".
            var viewModelName = (name.EndsWith("Page") ? name.Substring(0, name.Length - 4) : name) + "ViewModel";
            // The locator's assembly is searched before the page's, and the first non-abstract
            // type with that simple name wins. If none is found, BindingContext is left as it is.
            var viewModelType = new[] { typeof(ViewModelLocator).GetTypeInfo().Assembly, view.GetType().GetTypeInfo().Assembly }
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == viewModelName && !t.IsAbstract);
            if (viewModelType != null)
                view.BindingContext = Resolve(viewModelType);
        }
    }
}
