/*
 * Looks up fields, properties and methods by name or by predicate across a type and its base
 * types. Each Type overload converts to TypeInfo and hands off to the TypeInfo overload. The Find
 * methods return the first name match, checking the most derived level first and recursing up the
 * base chain. The FindAll methods walk the chain in a loop and gather each level's declared
 * members, derived levels first.
 */
using System.Reflection;

public static class TypeExtension
{
    public static FieldInfo? FindField(this Type type, string fieldName)
    {
        return FindField(type.GetTypeInfo(), fieldName);
    }

    public static FieldInfo? FindField(this TypeInfo typeInfo, string fieldName)
    {
        // The name compare is exact and case-sensitive. DeclaredFields holds only this level's own
        // fields, private and static ones included, so a base class's private field is reached
        // through the recursion.
        var field = typeInfo.DeclaredFields.FirstOrDefault(f => f.Name == fieldName);

        // When the name is missing here, the search moves to the base type. Once BaseType is null,
        // as above System.Object, null is returned.
        if (field == default && typeInfo.BaseType != default)
        {
            return FindField(typeInfo.BaseType.GetTypeInfo(), fieldName);
        }
        return field;
    }

    public static FieldInfo[] FindAllFields(this Type type, Func<FieldInfo, bool>? predicate = default)
    {
        return FindAllFields(type.GetTypeInfo(), predicate);
    }

    public static FieldInfo[] FindAllFields(this TypeInfo typeInfo, Func<FieldInfo, bool>? predicate = default)
    {
        // 100 is only a starting capacity; the list grows past it.
        var list = new List<FieldInfo>(100);
        while (true)
        {
            // A null predicate keeps every declared member. For class B : A with one field each,
            // the result is [B's field, A's field].
            list.AddRange(predicate != default ? typeInfo.DeclaredFields.Where(predicate) : typeInfo.DeclaredFields);
            if (typeInfo.BaseType == default)
            {
                break;
            }
            typeInfo = typeInfo.BaseType.GetTypeInfo();
        }
        return list.ToArray();
    }

    public static PropertyInfo? FindProperty(this Type type, string propertyName)
    {
        return FindProperty(type.GetTypeInfo(), propertyName);
    }

    public static PropertyInfo? FindProperty(this TypeInfo typeInfo, string propertyName)
    {
        // A property redeclared with new in a derived class shadows the base one, so the derived
        // property is returned.
        var property = typeInfo.DeclaredProperties.FirstOrDefault(p => p.Name == propertyName);

        if (property == default && typeInfo.BaseType != default)
        {
            return FindProperty(typeInfo.BaseType.GetTypeInfo(), propertyName);
        }
        return property;
    }

    public static PropertyInfo[] FindAllProperties(this Type type, Func<PropertyInfo, bool>? predicate = default)
    {
        return FindAllProperties(type.GetTypeInfo(), predicate);
    }

    public static PropertyInfo[] FindAllProperties(this TypeInfo typeInfo, Func<PropertyInfo, bool>? predicate = default)
    {
        var list = new List<PropertyInfo>(100);
        while (true)
        {
            list.AddRange(predicate != default ? typeInfo.DeclaredProperties.Where(predicate) : typeInfo.DeclaredProperties);
            if (typeInfo.BaseType == default)
            {
                break;
            }
            typeInfo = typeInfo.BaseType.GetTypeInfo();
        }
        return list.ToArray();
    }

    public static MethodInfo? FindMethod(this Type type, string methodName)
    {
        return FindMethod(type.GetTypeInfo(), methodName);
    }

    public static MethodInfo? FindMethod(this TypeInfo typeInfo, string methodName)
    {
        // With overloads, this returns whichever one DeclaredMethods yields first at the nearest
        // level that has the name. To choose by parameters, use FindAllMethods with a predicate.
        var method = typeInfo.DeclaredMethods.FirstOrDefault(m => m.Name == methodName);

        if (method == default && typeInfo.BaseType != default)
        {
            return FindMethod(typeInfo.BaseType.GetTypeInfo(), methodName);
        }
        return method;
    }

    public static MethodInfo[] FindAllMethods(this Type type, Func<MethodInfo, bool>? predicate = default)
    {
        return FindAllMethods(type.GetTypeInfo(), predicate);
    }

    public static MethodInfo[] FindAllMethods(this TypeInfo typeInfo, Func<MethodInfo, bool>? predicate = default)
    {
        var list = new List<MethodInfo>(100);
        while (true)
        {
            // An override and the virtual method it overrides are declared at different levels, so
            // both land in the array.
            list.AddRange(predicate != default ? typeInfo.DeclaredMethods.Where(predicate) : typeInfo.DeclaredMethods);
            if (typeInfo.BaseType == default)
            {
                break;
            }
            typeInfo = typeInfo.BaseType.GetTypeInfo();
        }
        return list.ToArray();
    }
}
