/*
 * Maps between a localisable object graph rooted in an LngBaseService and a flat list of LngText
 * entries, each keyed by an LngTextId made of a section path and a name. Extraction walks public
 * instance fields and get/set properties, sorts them into strings, LngEnum<> members, LngDynamic
 * members and nested objects, and recurses into nested objects with a dot-joined section.
 * Assignment walks the destination the same way, looks each key up in the source list and writes
 * matches back through reflection; one overload falls back to a reference resource when a source
 * text is blank. A third overload copies member values directly between two instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MelnoLia.CosmosDb.Model.Lng
{
    public class LngReflectionHelpers
    {
        #region Extract
        /// <summary>
        /// The root object has an empty section, so its string members get section "" and its
        /// nested members start their own paths from their member names.
        /// </summary>
        internal static List<LngText> ExtractAllTexts<T>(T source) where T : LngBaseService
        {
            return ExtractTextsPrivate(source, string.Empty);
        }

        /// <summary>
        /// Returns null for a null source; strings, enum items and dynamic items are read at this
        /// level, and nested objects are recursed into with their member name appended to
        /// parentName.
        /// </summary>
        private static List<LngText> ExtractTextsPrivate(object source, string parentName)
        {
            if (source == null)
                return null;

            List<LngText> returnedList = new List<LngText>();
            var lngMembers = ReflectionGetSortedMembers(source.GetType());

            foreach (var member in lngMembers.Item1)
            {
                returnedList.Add(CreateLngText_String(member, source, parentName));
            }
            foreach (var member in lngMembers.Item2)
            {
                returnedList.AddRange(CreateLngTexts_LngEnum(member, source, parentName));
            }
            foreach (var member in lngMembers.Item3)
            {
                returnedList.AddRange(ExtractTextsPrivate(ReflectionGetValue(member, source), CreateSection(parentName, member)));
            }
            foreach (var member in lngMembers.Item4)
            {
                var lngItems = CreateLngText_Dynamic(member, source, parentName);
                returnedList.AddRange(lngItems);
            }

            // Sorting by section then name makes the result independent of reflection member
            // order; each recursion level sorts, and the outermost sort sets the final order.
            returnedList = returnedList.OrderBy(x => x.Id.Section).ThenBy(x => x.Id.PropertyName).ToList();
            return returnedList;
        }
        #endregion


        #region Assign
        /// <summary>
        /// Fills destination from source, using referencedResource for any key that source holds
        /// with blank text.
        /// </summary>
        internal static void SetAllTexts<T>(LngResource source, LngResource referencedResource, T destination) where T : LngBaseService
        {
            SetTextPrivate(source.Items, referencedResource.Items, destination, string.Empty);
        }
        /// <summary>
        /// Fills destination from source only; for string and enum members a missing or blank
        /// source text leaves the current value as it is.
        /// </summary>
        internal static void SetAllTexts<T>(LngResource source, T destination) where T : LngBaseService
        {
            SetTextPrivate(source.Items, destination, string.Empty);
        }

        internal static void SetAllTexts<T>(T source, T destination) where T : LngBaseService
        {
            AssignedValueByReflection(source, destination);
        }

        /// <summary>
        /// Ids are compared through their ToString results. A key missing from source leaves the
        /// member untouched even if referencedSource holds it; only a present but blank source text
        /// triggers the fallback, and the fallback text is written whatever it contains.
        /// </summary>
        private static void SetTextPrivate(IList<LngText> source, IList<LngText> referencedSource, object destination, string parentName)
        {
            var lngMembers = ReflectionGetSortedMembers(destination.GetType());

            foreach (var destinationMember in lngMembers.Item1)
            {
                LngTextId lngKey = CreateLngId_String(destinationMember, parentName);
                var sourceText = source.FirstOrDefault(x => x.Id.ToString() == lngKey.ToString());
                if (sourceText != null)
                {
                    if (!String.IsNullOrWhiteSpace(sourceText.Text))
                        ReflectionSetValue(destinationMember, destination, sourceText.ToString());
                    else
                    {
                        var referencedText = referencedSource.FirstOrDefault(x => x.Id.ToString() == lngKey.ToString());
                        if (referencedText != null)
                        {
                            ReflectionSetValue(destinationMember, destination, referencedText.ToString());
                        }
                    }

                }
            }
            foreach (var destinationMember in lngMembers.Item2)
            {
                // Enum items are keyed by the member's section plus the item's LngName, the same
                // way CreateLngTexts_LngEnum builds them, so extracted and assigned keys line up.
                LngEnumBase lngDestinationEnum = GetLngBaseEnumValue(destinationMember, destination);
                foreach (var lngDestination in lngDestinationEnum.GetStringedItems())
                {
                    LngTextId lngDestinationKeys = CreateLngId_LngEnum(destinationMember, lngDestination.LngName, parentName);
                    var lngSourceText = source.FirstOrDefault(x => x.Id.ToString() == lngDestinationKeys.ToString());
                    if (lngSourceText != null)
                    {
                        if (!String.IsNullOrWhiteSpace(lngSourceText.Text))
                            lngDestinationEnum.SetStringedItem(lngDestination.LngName, lngSourceText.ToString());
                        else
                        {
                            var referencedText = referencedSource.FirstOrDefault(x => x.Id.ToString() == lngDestinationKeys.ToString());
                            if (referencedText != null)
                            {
                                lngDestinationEnum.SetStringedItem(lngDestination.LngName, referencedText.ToString());
                            }
                        }
                    }
                }
            }
            foreach (var destinationMember in lngMembers.Item4)
            {
                // The section here is built from parentName, so a dynamic member nested inside a
                // class is matched by its full section path.
                string sectionName = CreateSection(parentName, destinationMember);

                // Every source entry whose section equals the dynamic member's path becomes an
                // item with its raw Text, blank ones included and with no reference fallback; the
                // member is then replaced by a new LngDynamic rather than updated.
                var collection = source.Where(x => x.Id.Section == sectionName).ToList().Select(x => new LngDynamic.LngItem()
                {
                    Key = x.Id.PropertyName,
                    Value = x.Text
                }).ToList();
                var  itemDynamic = new LngDynamic()
                {
                    Values = collection
                }; ;
                var memberInfo = destination.GetType().GetMember(destinationMember.Name).FirstOrDefault();
                ReflectionSetValue(memberInfo, destination, itemDynamic);
            }
            // Nested objects are filled in place: the existing instance is read from destination
            // and passed down with the extended section, so no new nested object is created here.
            foreach (var member in lngMembers.Item3)
            {
                SetTextPrivate(source, referencedSource, ReflectionGetValue(member, destination), CreateSection(parentName, member));
            }
        }

        /// <summary>
        /// Same walk as the overload above but without a reference list; string and enum members
        /// are written only when the source entry exists and its text is not blank.
        /// </summary>
        private static void SetTextPrivate(IList<LngText> source, object destination, string parentName)
        {
            var lngMembers = ReflectionGetSortedMembers(destination.GetType());

            foreach (var destinationMember in lngMembers.Item1)
            {
                LngTextId lngKey = CreateLngId_String(destinationMember, parentName);
                var sourceText = source.FirstOrDefault(x => x.Id.ToString() == lngKey.ToString());
                if (sourceText != null && !String.IsNullOrWhiteSpace(sourceText.Text))
                {
                    ReflectionSetValue(destinationMember, destination, sourceText.ToString());
                }
            }
            foreach (var destinationMember in lngMembers.Item2)
            {
                LngEnumBase lngDestinationEnum = GetLngBaseEnumValue(destinationMember, destination);
                foreach (var lngDestination in lngDestinationEnum.GetStringedItems())
                {
                    LngTextId lngDestinationKeys = CreateLngId_LngEnum(destinationMember, lngDestination.LngName, parentName);
                    var lngSourceText = source.FirstOrDefault(x => x.Id.ToString() == lngDestinationKeys.ToString());
                    if (lngSourceText != null && !String.IsNullOrWhiteSpace(lngSourceText.Text))
                    {
                        lngDestinationEnum.SetStringedItem(lngDestination.LngName, lngSourceText.ToString());
                    }
                }
            }
            foreach (var destinationMember in lngMembers.Item4)
            {
                string sectionName = CreateSection(parentName, destinationMember);

                var collection = source.Where(x => x.Id.Section == sectionName).ToList().Select(x => new LngDynamic.LngItem()
                {
                    Key = x.Id.PropertyName,
                    Value = x.Text
                }).ToList();
                var itemDynamic = new LngDynamic()
                {
                    Values = collection
                }; ;
                var memberInfo = destination.GetType().GetMember(destinationMember.Name).FirstOrDefault();
                ReflectionSetValue(memberInfo, destination, itemDynamic);
            }
            foreach (var member in lngMembers.Item3)
            {
                SetTextPrivate(source, ReflectionGetValue(member, destination), CreateSection(parentName, member));
            }
        }

        /// <summary>
        /// Reads every member found on destination's runtime type from source and writes it to
        /// destination; unlike the Set overloads, this takes members of any type, not only strings,
        /// enums, dynamics and nested objects.
        /// </summary>
        private static void AssignedValueByReflection(object source, object destination)
        {
            var lngMembers = ReflectionGetMembers(destination.GetType());
            foreach (var member in lngMembers)
            {
                var value = ReflectionGetValue(member, source);
                ReflectionSetValue(member, destination, value);
            }
        }

        /// <summary>
        /// Builds one entry from a string member, using its current value as the text; e.g. member
        /// Title on an object reached through Menu gives section Menu and key Title.
        /// </summary>
        private static LngText CreateLngText_String(MemberInfo memberInfo, object source, string parentName)
        {
            if (ReflectionGetType(memberInfo) != typeof(string))
            {
                throw new ArgumentException($"Member '{memberInfo.Name}' is invalid type ({memberInfo.DeclaringType}), must be {typeof(string)}");
            }

            var lngItem = new LngText((string)ReflectionGetValue(memberInfo, source))
            {
                Id = CreateLngId_String(memberInfo, parentName)
            };

            return lngItem;
        }

        /// <summary>
        /// Unlike enum and dynamic ids, a string's section leaves out the member's own name, so
        /// strings share their owner's section.
        /// </summary>
        private static LngTextId CreateLngId_String(MemberInfo memberInfo, string parentName)
        {
            if (ReflectionGetType(memberInfo) != typeof(string))
            {
                throw new ArgumentException($"Member '{memberInfo.Name}' is invalid type ({memberInfo.DeclaringType}), must be {typeof(string)}");
            }

            string lngSection = CreateSection(parentName);
            string lngKey = memberInfo.Name;

            return new LngTextId(lngSection, lngKey);
        }

        /// <summary>
        /// Each item of an LngEnum member becomes an entry whose section includes the member name,
        /// e.g. member Colors under Menu gives section Menu.Colors and one key per LngName; a null
        /// LngName becomes an empty key.
        /// </summary>
        private static List<LngText> CreateLngTexts_LngEnum(MemberInfo memberInfo, object source, string parentName)
        {
            if (ReflectionGetGenericType(memberInfo) != typeof(LngEnum<>))
            {
                throw new ArgumentException($"Member '{memberInfo.Name}' is invalid type ({memberInfo.DeclaringType}), must be generic type of {typeof(LngEnum<>)}");
            }

            List<LngText> returnedList = new List<LngText>();

            List<(string LngName, string LngValue)> lngBaseEnums = GetLngBaseEnumValue(memberInfo, source).GetStringedItems();
            string lngSection = CreateSection(parentName, memberInfo);
            foreach (var enumItem in lngBaseEnums)
            {
                var lngItem = new LngText(enumItem.LngValue);
                string lngKey = enumItem.LngName ?? "";
                lngItem.Id = new LngTextId(lngSection, lngKey);
                returnedList.Add(lngItem);
            }

            return returnedList;
        }

        private static LngTextId CreateLngId_LngEnum(MemberInfo memberInfo, string enumName, string parentName)
        {
            if (ReflectionGetGenericType(memberInfo) != typeof(LngEnum<>))
            {
                throw new ArgumentException($"Member '{memberInfo.Name}' is invalid type ({memberInfo.DeclaringType}), must be generic type of {typeof(LngEnum<>)}");
            }

            string lngSection = CreateSection(parentName, memberInfo);
            string lngKey = enumName ?? "";

            return new LngTextId(lngSection, lngKey);
        }

        /// <summary>
        /// Same shape as the enum case: the section is the parent path plus the member name, the
        /// key is each item's Key (null becomes empty) and the text is its Value.
        /// </summary>
        private static List<LngText> CreateLngText_Dynamic(MemberInfo memberInfo, object source, string parentName)
        {
            List<LngText> returnedList = new List<LngText>();

            var lngDynamic = (LngDynamic)ReflectionGetValue(memberInfo, source);
            string lngSection = CreateSection(parentName, memberInfo);
            foreach (var enumItem in lngDynamic.Values)
            {
                var lngItem = new LngText(enumItem.Value);
                string lngKey = enumItem.Key ?? "";
                lngItem.Id = new LngTextId(lngSection, lngKey);
                returnedList.Add(lngItem);
            }

            return returnedList;
        }

        /// <summary>
        /// Builds the id a single dynamic item gets, matching the ids CreateLngText_Dynamic
        /// produces for the same member and key.
        /// </summary>
        public static LngTextId CreateLngId_LngDynamic(MemberInfo memberInfo, string dynamicKey, string parentName)
        {
            string lngSection = CreateSection(parentName, memberInfo);
            string lngKey = dynamicKey ?? "";

            return new LngTextId(lngSection, lngKey);
        }
               
        /// <summary>
        /// Returns parentName when it holds non-whitespace text and an empty string otherwise; the
        /// appended dot is removed at once, e.g. Menu becomes Menu. and then Menu again.
        /// </summary>
        private static string CreateSection(string parentName)
        {
            string section = string.Empty;
            if (!string.IsNullOrWhiteSpace(parentName))
            {
                section += $"{parentName}.";
            }
            if (section.EndsWith("."))
                section = section.Remove(section.Length - 1, 1);
            return section;
        }

        /// <summary>
        /// Joins parentName and the member name with a dot, e.g. (Menu, Colors) gives Menu.Colors,
        /// while an empty or whitespace parent gives Colors; a leading dot from a parent such as .X
        /// is trimmed, giving X.Colors.
        /// </summary>
        private static string CreateSection(string parentName, MemberInfo lngSection)
        {
            string section = string.Empty;
            if (!string.IsNullOrWhiteSpace(parentName))
            {
                section += $"{parentName}.";
            }
            section += $"{lngSection.Name}";
            if (section.EndsWith("."))
                section = section.Remove(section.Length - 1, 1);
            if (section.StartsWith("."))
                section = section.Remove(0, 1);
            return section;
        }

        /// <summary>
        /// Reads the member value as LngEnumBase after checking that the member's type is built
        /// from LngEnum&lt;&gt;.
        /// </summary>
        private static LngEnumBase GetLngBaseEnumValue(MemberInfo memberInfo, object source)
        {
            if (ReflectionGetGenericType(memberInfo) != typeof(LngEnum<>))
            {
                throw new ArgumentException($"Member '{memberInfo.Name}' is invalid type ({memberInfo.DeclaringType}), must be generic type of {typeof(LngEnum<>)}");
            }

            return (LngEnumBase)ReflectionGetValue(memberInfo, source);
        }

        private static LngDynamic GetLngBaseDynamicValue(MemberInfo memberInfo, object source)
        {            
            return (LngDynamic)ReflectionGetValue(memberInfo, source);
        }

        #endregion

        #region Support
        
        private static List<MemberInfo> ReflectionGetMembers(Type type)
        {
            // Only public instance fields and properties count, and members marked LngIgnore
            // (inherited attributes included) are skipped. A property also needs a getter of any
            // visibility and a public setter, so read-only properties are left out; fields come
            // before properties in the result.
            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance)
                                .Where(x => x.GetCustomAttributes<LngIgnoreAttribute>(true).FirstOrDefault() == null).ToList();
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                              .Where(x => x.GetCustomAttributes<LngIgnoreAttribute>(true).FirstOrDefault() == null)
                                              .Where(x => x.GetGetMethod(true) != null && x.GetSetMethod(true) != null && x.GetSetMethod(true).IsPublic).ToList();

            var members = new List<MemberInfo>();
            members.AddRange(fields);
            members.AddRange(properties);

            return members;
        }

        /// <summary>
        /// The class bucket takes every non-generic type whose full name does not start with
        /// "System.", which leaves out string and primitives but takes any other non-generic user
        /// type, enums and structs included. The tuple order is strings, enums, classes, dynamics,
        /// matching how callers use Item1 to Item4.
        /// </summary>
        private static (IList<MemberInfo> LngStrings, IList<MemberInfo> LngEnums, IList<MemberInfo> LngClasses, IList<MemberInfo> LngDinamicModels) ReflectionGetSortedMembers(Type type)
        {
            var members = ReflectionGetMembers(type);

            // Strings
            var lngStrings = members.Where(x => ReflectionGetType(x) == typeof(string)).ToList();

            // LngEnums
            var lngEnums = members.Where(x => ReflectionGetType(x).IsGenericType && ReflectionGetType(x).GetGenericTypeDefinition() == typeof(LngEnum<>)).ToList();

            // Dynamics            
            var lngDynamics = members.Where(x => ReflectionGetType(x) == typeof(LngDynamic)).ToList();

            // Classes
            var lngClasses = members.Where(x => !ReflectionGetType(x).IsGenericType && !ReflectionGetType(x).FullName.StartsWith("System.")).ToList();

            return (lngStrings, lngEnums, lngClasses, lngDynamics);
        }

        /// <summary>
        /// Only fields and properties are handled, and any other member kind throws
        /// NotImplementedException; the getters below follow the same pattern.
        /// </summary>
        private static void ReflectionSetValue(MemberInfo memberInfo, object obj, object value)
        {
            switch (memberInfo.MemberType)
            {
                case MemberTypes.Field:
                    ((FieldInfo)memberInfo).SetValue(obj, value);
                    return;

                case MemberTypes.Property:
                    ((PropertyInfo)memberInfo).SetValue(obj, value);
                    return;

                default:
                    throw new NotImplementedException();
            }
        }

        private static object ReflectionGetValue(MemberInfo memberInfo, object forObject)
        {
            switch (memberInfo.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)memberInfo).GetValue(forObject);

                case MemberTypes.Property:
                    return ((PropertyInfo)memberInfo).GetValue(forObject);

                default:
                    throw new NotImplementedException();
            }
        }

        private static Type ReflectionGetType(MemberInfo memberInfo)
        {
            switch (memberInfo.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)memberInfo).FieldType;

                case MemberTypes.Property:
                    return ((PropertyInfo)memberInfo).PropertyType;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns the name of the member's type, not the name of the member itself.
        /// </summary>
        private static string ReflectionGetName(MemberInfo memberInfo)
        {
            switch (memberInfo.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)memberInfo).FieldType.Name;

                case MemberTypes.Property:
                    return ((PropertyInfo)memberInfo).PropertyType.Name;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns the generic definition of the member's type, e.g. LngEnum&lt;&gt; for
        /// LngEnum&lt;Color&gt;; for a non-generic type GetGenericTypeDefinition throws
        /// InvalidOperationException, so the callers' type guards end with that exception rather
        /// than their own ArgumentException.
        /// </summary>
        private static Type ReflectionGetGenericType(MemberInfo memberInfo)
        {
            switch (memberInfo.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)memberInfo).FieldType.GetGenericTypeDefinition();

                case MemberTypes.Property:
                    return ((PropertyInfo)memberInfo).PropertyType.GetGenericTypeDefinition();

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns the first type argument of the member's type, e.g. Color for
        /// LngEnum&lt;Color&gt;.
        /// </summary>
        private static Type ReflectionGetFirstGenericArgumentType(MemberInfo memberInfo)
        {
            switch (memberInfo.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)memberInfo).FieldType.GetGenericArguments()[0];

                case MemberTypes.Property:
                    return ((PropertyInfo)memberInfo).PropertyType.GetGenericArguments()[0];

                default:
                    throw new NotImplementedException();
            }
        }

        #endregion
    }
}
