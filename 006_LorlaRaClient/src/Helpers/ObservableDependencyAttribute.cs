/*
 * Lets a property declare, through CalculatedFrom or DependsOn, which other properties it is
 * derived from, and turns a change notification for a source into notifications for its
 * dependents. The first time GetDependenceProperties is asked about a type, it builds an index for
 * that type that maps each source name to the dependent properties naming it. It keeps that index
 * in a static dictionary for later calls. Perform looks up the changed name, clears any field
 * named by OnChange_SetNull, and invokes the supplied callback for each dependent.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

namespace LorlaRa.Client.Helpers
{
    internal static class ObservableDependencies
    {
        static readonly PropertyChangeDefinition[] empty = new PropertyChangeDefinition[0];

        /// <summary>
        /// Keyed first by runtime type, then by source property name.
        /// </summary>
        static readonly Dictionary<Type, Dictionary<string, List<PropertyChangeDefinition>>> usages = new Dictionary<Type, Dictionary<string, List<PropertyChangeDefinition>>>();

        static Dictionary<string, List<PropertyChangeDefinition>> registerAllDepProperties([DisallowNull]Type type)
        {
            var result = new Dictionary<string, List<PropertyChangeDefinition>>();
            // The type is registered before its properties are scanned, and the same dictionary
            // object is filled in afterwards.
            usages.Add(type, result);

            foreach (var pi in type.FindAllProperties())
            {
                var attr = pi.GetCustomAttribute<ObservableDependencyAttribute>();
                if (attr != null)
                {
                    // One definition is built per attributed property and copied into the list of
                    // every source it names. Example: Total marked [DependsOn("Price,Quantity")]
                    // ends up under both "Price" and "Quantity".
                    PropertyChangeDefinition pcd = new PropertyChangeDefinition {PropertyName = pi.Name, Attribute = attr};
                    foreach (var sp in attr.SourceProperties)
                    {
                        if(!result.TryGetValue(sp, out List<PropertyChangeDefinition>? list))
                        {
                            list = new List<PropertyChangeDefinition>();
                            result.Add(sp, list);
                        }
                        list.Add(pcd);
                    }
                }
            }

            return result;
        }

        internal static PropertyChangeDefinition[] GetDependenceProperties(Type type, string changedPropertyName)
        {
            if (!usages.TryGetValue(type, out var propertyDependencies))
            {
                propertyDependencies = registerAllDepProperties(type);
            }

            // A null name, as sent when all properties change, and a source nobody depends on both
            // get the shared empty array.
            if (changedPropertyName != null && propertyDependencies.TryGetValue(changedPropertyName, out var depList))
            {
                // ToArray returns a copy, so callers cannot alter the cached list.
                return depList.ToArray();
            }

            return empty;
            
        }

        internal static void Perform(object obj, string changedPropertyName, Action<string> raisePropertyChangeNotifyAction)
        {
            var type = obj.GetType();
            var dependenceProperties = GetDependenceProperties(type, changedPropertyName);

            foreach (var pd in dependenceProperties)
            {
                // Names a field that is reset to null before the dependent's notification is
                // raised, so listeners reading the dependent find the field already cleared.
                var onChangePropertyChangeSetNull = pd.Attribute.OnChange_SetNull;
                if (onChangePropertyChangeSetNull != null)
                {
                    var fi = type.FindField(onChangePropertyChangeSetNull);
                    if (fi != null)
                    {
                        try
                        {
                            fi.SetValue(obj, null);
                        }
                        catch (Exception ex)
                        {
                            // Wraps any failure from SetValue together with the field and class
                            // names.
                            throw new InvalidOperationException($"Unable to reset field '{pd.Attribute.OnChange_SetNull}' in class '{type.FullName}'. Make sure that the field is Nullable", ex);
                        }
                    }
                    else
                    {
                        // A name in OnChange_SetNull that FindField cannot find on the type is
                        // reported as an error, not skipped.
                        throw new ArgumentException($"Unable to reset field. Field '{pd.Attribute.OnChange_SetNull}' doesn't exists in class '{type.FullName}'");
                    }
                }

                // Called once per dependent, in the order the definitions were added to the list.
                raisePropertyChangeNotifyAction(pd.PropertyName);
            }
        }

        /// <summary>
        /// Pairs the dependent property's name with its attribute so Perform can read
        /// OnChange_SetNull.
        /// </summary>
        internal struct PropertyChangeDefinition
        {
            public string PropertyName;
            public ObservableDependencyAttribute Attribute;
        }
    }


    /// <summary>
    /// Abstract Attribute for DependOn and CalculatedFrom
    /// </summary>
    public abstract class ObservableDependencyAttribute : Attribute
    {
        /// <summary>
        /// abstract constructor - set Source Properties by params or by string (comma delimited)
        /// </summary>
        /// <param name="sourceProperties">list of Source property names</param>
        protected ObservableDependencyAttribute(params string[] sourceProperties)
        {
            // One argument is split on commas, and more than one is used as given. Split does not
            // trim, so "Price, Quantity" yields " Quantity", which matches no property.
            if (sourceProperties.Length == 1)
                SourceProperties = sourceProperties[0].Split(',');
            if (sourceProperties.Length > 1)
                SourceProperties = sourceProperties;
        }

        /// <summary>
        /// List of source properties names
        /// </summary>
        public string[] SourceProperties { get; private set; }
        
        /// <summary>
        /// set null to the private variable during OnChange process
        /// </summary>
        public string? OnChange_SetNull { get; set; }
    }

    /// <summary>
    /// Attribute - set list of source properties
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class CalculatedFromAttribute : ObservableDependencyAttribute
    {
        /// <summary>
        /// use CalculatedFromAttribute  over the property
        /// </summary>
        /// <param name="sourceProperties">list of Source property names</param>
        public CalculatedFromAttribute(params string[] sourceProperties) : base(sourceProperties)
        {
            
        }
    }

    /// <summary>
    /// Attribute - set list of source properties
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public sealed class DependsOnAttribute : ObservableDependencyAttribute
    {
        /// <summary>
        /// use DependsOn  over the property
        /// </summary>
        /// <param name="sourceProperties">list of Source property names</param>
        public DependsOnAttribute(params string[] sourceProperties) : base(sourceProperties)
        {
        }
    }
}
