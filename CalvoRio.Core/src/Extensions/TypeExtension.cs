/*
 * Reflection helpers for creating instances, finding fields and properties, choosing default and
 * extreme values, naming types, and testing type relationships and numeric kinds. The methods
 * build on each other. CreateObject falls back to GetDefaultValue for value types. GetDefaultValue
 * in turn uses GetMinValue, GetMaxValue and CreateObject, and those read MinValue or MaxValue
 * fields through FindFieldInfo. GetFieldInfo and GetPropertyInfo turn a failed Find lookup into an
 * exception.
 */
namespace CalvoRio.Core.Extensions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;

    public static class TypeExtension
    {
        public static object CreateObject(this Type type)
        {
            var constructor = type.GetConstructor(Type.EmptyTypes);
            // Value types normally expose no parameterless constructor to reflection, so they take
            // the GetDefaultValue branch. For int that means a lookup of its MaxValue field rather
            // than 0, while bool gives false. A reference type with no parameterless constructor
            // gives null.
            return (constructor != null) ? constructor.Invoke(null) : (type.IsValueType ? GetDefaultValue(type) : null);
        }

        public static T CreateObject<T>(this Type type)
        {
            var o = CreateObject(type);
            // A null result maps to default(T). A non-null object of an unrelated type makes the
            // cast throw InvalidCastException.
            return (o == null) ? default(T) : (T) o;
        }

        public static object CreateObject(this Type type, object constructorParm)
        {
            // constructorParm must not be null, because its runtime type chooses the constructor.
            // When no constructor fits, the result is null.
            var constructorParmType = constructorParm.GetType();
            var constructor         = type.GetConstructor(new[]{constructorParmType});
            return constructor?.Invoke(new[]{constructorParm});
        }

        public static T CreateObject<T>(this Type type, object constructorParm)
        {
            var o = CreateObject(type, constructorParm);
            return (o == null) ? default(T) : (T) o;
        }

        public static FieldInfo FindFieldInfo(this Type type, string fieldName)
        {
            FieldInfo fieldInfo = null;
            // The search runs in up to three passes with widening flags. The first pass excludes
            // Static and NonPublic; the second adds Static and the third adds NonPublic, each only
            // if Constants.BindingFlags includes that flag. As a result, a public instance field
            // wins over a static one, and both win over a non-public field of the same name
            // anywhere in the hierarchy.
            var       bindingFlags = Constants.BindingFlags.Remove(BindingFlags.Static | BindingFlags.NonPublic);

            void Search()
            {
                // Walking BaseType by hand reaches private fields declared on base classes, which
                // GetField on the derived type does not return.
                for (var t = type; fieldInfo == null && t != null; t = t.BaseType)
                {
                    fieldInfo = t.GetField(fieldName, bindingFlags);
                }
            }

            Search();

            if (fieldInfo == null && Constants.BindingFlags.Contains(BindingFlags.Static))
            {
                bindingFlags |= BindingFlags.Static;
                Search();
            }

            if (fieldInfo == null && Constants.BindingFlags.Contains(BindingFlags.NonPublic))
            {
                bindingFlags |= BindingFlags.NonPublic;
                Search();
            }

            return fieldInfo;
        }

        public static PropertyInfo FindPropertyInfo(this Type type, string propertyName)
        {
            PropertyInfo propertyInfo = null;
            // Uses the same staged search as FindFieldInfo, applied to properties.
            var          bindingFlags = Constants.BindingFlags.Remove(BindingFlags.Static | BindingFlags.NonPublic);

            void Search()
            {
                for (var t = type; propertyInfo == null && t != null; t = t.BaseType)
                {
                    propertyInfo = t.GetProperty(propertyName, bindingFlags);
                }
            }

            Search();

            if (propertyInfo == null && Constants.BindingFlags.Contains(BindingFlags.Static))
            {
                bindingFlags |= BindingFlags.Static;
                Search();
            }

            if (propertyInfo == null && Constants.BindingFlags.Contains(BindingFlags.NonPublic))
            {
                bindingFlags |= BindingFlags.NonPublic;
                Search();
            }

            return propertyInfo;
        }

        public static object GetDefaultValue(this Type type)
        {
            object defaultValue = null;

            // The order of tests matters: bool, Guid and IPAddress are special-cased before the
            // general enum and value-type rules can reach them.
            if (type == typeof(bool))
            {
                defaultValue = false;
            }
            else if (type == typeof(Guid))
            {
                defaultValue = Guid.Empty;
            }
            else if (type == typeof(System.Net.IPAddress))
            {
                defaultValue = System.Net.IPAddress.None;
            }
            else if (type.IsArray)
            {
                // An array type gets an empty array of its element type; for example, int[] gives
                // a zero-length int[].
                defaultValue = Array.CreateInstance(type.GetElementType(), 0);
            }
            else if (type.IsEnum)
            {
                defaultValue = type.GetMinValue();
            }
            else if (type.IsValueType)
            {
                // Other structs get their MaxValue field, such as DateTime.MaxValue, or null when
                // no such field exists.
                defaultValue = type.GetMaxValue();
            }
            else
            {
                var interfaces = type.GetInterfaces();

                // Only types that implement the non-generic IEnumerable get an instance, built
                // with the parameterless constructor. string implements it but has no such
                // constructor, so string gives null. Every other reference type also gives null.
                foreach (var i in interfaces)
                {
                    if (i == typeof(IEnumerable))
                    {
                        defaultValue = CreateObject(type);
                        break;
                    }
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Gets a full display name for a type (actually, removes some superfluous details that are the result of using reflection only).
        /// </summary>
        /// <param name="type">The type that the display name will represent.</param>
        /// <param name="includeFullNamespace">
        /// True to include the full namespace of the type, otherwise, false to strip it down to only the type's actual name.
        /// </param>
        public static string GetDisplayName(this Type type, bool includeFullNamespace = false)
        {
            var name = includeFullNamespace ? type.FullName : type.Name;

            if (!string.IsNullOrEmpty(name))
            {
                // Cuts the generic arity suffix and anything after it. 'List`1' becomes 'List',
                // and a closed generic FullName loses its bracketed arguments as well. '+' is how
                // reflection joins nested type names, so 'Outer+Inner' becomes 'Outer.Inner'.
                var graveAccent = name.IndexOf('`');

                if (graveAccent > 0)
                {
                    name = name.Substring(0, graveAccent);
                }

                if (name.Contains("+"))
                {
                    name = name.Replace('+', '.');
                }
            }
            else
            {
                // FullName can be null, for example for a generic type parameter. Empty names are
                // reported as null as well.
                name = null;
            }

            return name;
        }

        public static FieldInfo GetFieldInfo(this Type type, string fieldName)
        {
            var fieldInfo = type.FindFieldInfo(fieldName);

            if (fieldInfo == null)
            {
                // A missing field raises NotImplementedException rather than
                // MissingFieldException, so callers that catch by type must expect it.
                throw new NotImplementedException($"A field named {fieldName} does not exist for an object of type {type.GetDisplayName(true)}.");
            }

            return fieldInfo;
        }

        public static object GetMaxValue(this Type type)
        {
            return GetMinOrMaxFieldValue(type, false);
        }

        public static object GetMinValue(this Type type)
        {
            return GetMinOrMaxFieldValue(type, true);
        }

        private static object GetMinOrMaxFieldValue(Type type, bool minValue)
        {
            object resultValue = null;

            if (type == typeof(bool))
            {
                resultValue = !minValue;
            }
            else if (type.Is(typeof(Enum)))
            {
                // Assume the numeric value of enum members don't well-align with the enum: just use first or last one defined in the enum
                var values = Enum.GetValues(type);
                // Enum.GetValues sorts values by their unsigned binary value, not by declaration
                // order, so a negative member comes last. For an enum with no members, GetValue(0)
                // throws.
                resultValue = minValue ? values.GetValue(0) : values.GetValue(values.Length - 1);
            }
            else
            {
                // nameof gives the plain strings 'MinValue' or 'MaxValue', so any type with a
                // field of that name qualifies. Fields such as int.MaxValue are static, so they
                // are found only in a FindFieldInfo pass that includes Static.
                var fieldInfo = type.FindFieldInfo(minValue ? nameof(byte.MinValue) : nameof(byte.MaxValue));

                if (fieldInfo != null)
                {
                    resultValue = ObjectExtension.GetFieldValue(null, fieldInfo);
                }
            }

            return resultValue;
        }

        public static List<PropertyInfo> GetPropertiesEx(this Type type)
        {
            var result     = new List<PropertyInfo>();
            // Makes a single GetProperties call with the shared Constants.BindingFlags, without
            // the staged search of FindPropertyInfo. The returned list is a fresh copy that the
            // caller may change.
            var properties = type.GetProperties(Constants.BindingFlags);

            if (properties.Length > 0)
            {
                result.AddRange(properties);
            }

            return result;
        }

        public static PropertyInfo GetPropertyInfo(this Type type, string propertyName)
        {
            var propertyInfo = type.FindPropertyInfo(propertyName);

            if (propertyInfo == null)
            {
                throw new NotImplementedException($"A property named {propertyName} does not exist for an object of type {type.GetDisplayName(true)}.");
            }

            return propertyInfo;
        }

        public static bool Is(this Type type, Type desiredType)
        {
            var matched = false;

            if (type == desiredType)
            {
                matched = true;
            }
            else if (desiredType != null)
            {
                if (desiredType.IsInterface)
                {
                    // Interfaces are matched by name through GetInterface, which includes
                    // interfaces the type inherits.
                    matched = type.GetInterface(desiredType.ToString(), false) != null;
                }
                else if (desiredType == typeof(object))
                {
                    // Every type counts as an object, interfaces included.
                    matched = true;
                }
                else
                {
                    // Classes and structs walk the BaseType chain, so a Form reaches Control.
                    // Enums reach System.Enum, which GetMinOrMaxFieldValue relies on.
                    while (type != null)
                    {
                        if (type == desiredType)
                        {
                            matched = true;
                            break;
                        }

                        type = type.BaseType;
                    }
                }
            }

            return matched;
        }

        /// <summary>
        /// Tries to resolve the name first; if Type.GetType throws, as it does for a name it cannot
        /// resolve, it falls back to comparing display names. A name containing a dot is compared
        /// with the full name, otherwise with the short name.
        /// </summary>
        public static bool Is(this Type type, string desiredType, bool useStringOnly = false)
        {
            var matched = false;

            if (!useStringOnly)
            {
                try
                {
                    // When the name resolves, the Type-based Is alone decides the result, and no
                    // string comparison follows even if that result is false.
                    matched = type.Is(Type.GetType(desiredType, true));
                }
                catch
                {
                    useStringOnly = true;
                }
            }

            if (useStringOnly)
            {
                // For example, 'Control' is compared with short names along the base chain, while
                // 'System.Windows.Forms.Control' is compared with full names. Generic arity is
                // stripped first, so 'List' matches List<int>.
                var isLongForm = desiredType.Contains(".");

                while (type != null)
                {
                    if (type.GetDisplayName(isLongForm) == desiredType)
                    {
                        matched = true;
                        break;
                    }

                    type = type.BaseType;
                }
            }

            return matched;
        }

        public static bool IsCollection(this Type type)
        {
            // string is excluded even though it implements IEnumerable.
            return (type != typeof(string)) && type.Is(typeof(IEnumerable));
        }

        public static bool IsFloatingPoint(this Type type)
        {
            return type == typeof(float) ||
                   type == typeof(double) ||
                   type == typeof(decimal);
        }

        public static bool IsNumeric(this Type type, bool allowUnsigned, bool allowFloatingPoint, bool include64Bit)
        {
            var matched = false;

            if (type.IsValueType)
            {
                // int, short, char, byte and sbyte match regardless of the flags, so byte counts
                // even when allowUnsigned is false. uint needs allowUnsigned, ulong needs both
                // allowUnsigned and include64Bit, and decimal passes with allowFloatingPoint.
                if (type == typeof(int) ||
                    type == typeof(short) ||
                    type == typeof(short) ||
                    type == typeof(char) ||
                    type == typeof(byte) ||
                    type == typeof(sbyte))
                {
                    matched = true;
                }

                if (!matched && include64Bit && (type == typeof(long)))
                {
                    matched = true;
                }

                if (!matched && allowUnsigned)
                {
                    matched = type.IsUnsigned(include64Bit);
                }

                if (!matched && allowFloatingPoint)
                {
                    matched = type.IsFloatingPoint();
                }
            }

            return matched;
        }

        public static bool IsUnsigned(this Type type, bool include64Bit)
        {
            // byte is not listed, so IsUnsigned gives false for byte.
            var matched = (type == typeof(uint)) ||
                          (type == typeof(ushort)) ||
                          (type == typeof(ushort));

            if (!matched && include64Bit)
            {
                if (type == typeof(ulong) ||
                    type == typeof(ulong))
                {
                    matched = true;
                }
            }

            return matched;
        }

        public static bool IsWinFormControl(this Type type)
        {
            // If the name cannot be resolved, Type.GetType throws and the test falls back to
            // comparing full display names along the base chain.
            return type.Is("System.Windows.Forms.Control");
        }
    }
}
