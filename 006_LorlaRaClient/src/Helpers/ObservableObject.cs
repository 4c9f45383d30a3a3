/*
 * Base class for view models that raise PropertyChanged. Set stores a new value only when it
 * differs. Every notification path ends in RaisePropertyChanged(PropertyChangedEventArgs), which
 * checks the name against the type and fires the event. It then hands the name to
 * ObservableDependencies, so properties declared as depending on it are announced through the same
 * method, and their own dependents in turn.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace LorlaRa.Client.Helpers
{
    /// <summary>
    /// Classe otimizada para notificaçao em BlazorHybrid
    /// </summary>
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Event Raised when a property is changed on a component that implements the INotifyPropertyChanged interface
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void RaisePropertyChanged([CallerMemberName] string? propertyName = null)
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Takes the name from an expression such as () => Title, giving "Title".
            var propertyName = GetPropertyName(propertyExpression);
            RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void RaisePropertyChanged(PropertyChangedEventArgs e)
        {
            VerifyPropertyName(e.PropertyName);
            // Subscribers receive the source change before any dependent change.
            PropertyChanged?.Invoke(this, e);
            ObservableDependencies.Perform(this, e.PropertyName, RaisePropertyChanged);
        }

        [System.Diagnostics.DebuggerStepThrough]
        protected void VerifyPropertyName(string? propertyName)
        {
            // Verify that the property name matches a real, public, instance property on this object.
            if (string.IsNullOrEmpty(propertyName)) return;
            // A name FindProperty cannot resolve on the runtime type throws, so a wrong name
            // passed to RaisePropertyChanged fails at once instead of going unnoticed.
            if (GetType().FindProperty(propertyName) == null)
            {
                throw new ArgumentException("Property not found", propertyName);
            }
        }

        protected bool Set<T>(ref T storage, T value, Expression<Func<T>> propertyExpression)
        {
            var propertyName = GetPropertyName(propertyExpression);
            return Set(ref storage, value, propertyName);
        }

        protected bool Set<T>(ref T storage, T value, [CallerMemberName] string? propertyName = null)
        {
            // Uses the type's default equality, so an equal value returns false and raises
            // nothing.
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }



        private string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException("propertyExpression");

            // Only a direct member access body is accepted, and any other lambda shape throws
            // ArgumentException.
            if (propertyExpression.Body.NodeType != ExpressionType.MemberAccess)
                throw new ArgumentException("Should be a member access lambda expression", "propertyExpression");

            var memberExpression = (MemberExpression)propertyExpression.Body;

            return memberExpression.Member.Name;
        }
    }
}
