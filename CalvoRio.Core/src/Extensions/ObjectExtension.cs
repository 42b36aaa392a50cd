/*
 * Converts values between types, and reads, writes and checks values through reflection.
 * ChangeDataType is the general path. The static callback gets the first say, then fixed rules for
 * strings, enums, arrays and collections apply, and any exception along the way produces the
 * desired type's default instead. ChangeNumericType goes through double instead: it rounds and
 * clamps integer targets, and it can throw on overflow. SetPropertyValue runs ChangeDataType
 * before assigning, so properties receive values already coerced to their declared type.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml.Serialization;

namespace CalvoRio.Core.Extensions
{
    /// <summary>Provides extension methods for object</summary>
    public static class ObjectExtension
    {
        /// <summary>
        /// The same pattern is used both when formatting a DateTime to text and when parsing text
        /// back. Values therefore round-trip through strings with 24-hour time and no fractional
        /// seconds.
        /// </summary>
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// A static hook shared by every caller in the process. It is consulted before the built-in
        /// rules whenever a desired type is given. A non-null return is used as is, and null means
        /// the rules below should handle the value.
        /// </summary>
        public static Func<object, Type, object> ChangeDataTypeCallback { get; set; }

        /// <summary>Converts the value of an object to an object of the specified type.</summary>
        /// <param name="o">The object value to convert.</param>
        /// <param name="desiredType">The desired to type which will return a conversion or a default value for the specified desired type.</param>
        /// <returns></returns>
        public static object ChangeDataType(this object o, Type desiredType)
        {
            bool defaultToString;

            return o.ChangeDataType(desiredType, out defaultToString);
        }

        /// <summary>Converts the value of an object to an object of the specified type.</summary>
        /// <param name="o">The object value to convert.</param>
        /// <param name="desiredType">The desired to type which will return a conversion or a default value for the specified desired type.</param>
        /// <param name="defaultToString">true to indicate the returned object has invoked ToString()</param>
        /// <returns></returns>
        public static object ChangeDataType(this object o, Type desiredType, out bool defaultToString)
        {
            //  Default return values
            defaultToString = false;

            // A null target type means no conversion: the input comes back unchanged, and the
            // callback is not invoked.
            if(desiredType == null)
            {
                return o;
            }
            
            //  Allow custom conversion
            object result = ChangeDataTypeCallback?.Invoke(o, desiredType);
            // Because null signals "not handled", the callback cannot force a null result. The
            // built-in rules still run in that case.
            if (result != null)
            {
                return result;
            }

            //  Determine if the object is unassigned
            if (o == null || o == DBNull.Value)
            {
                //  Return a default value
                return desiredType.GetDefaultValue();
            }

            Type oType = o.GetType();
            
            //  If the desired type is the same as the object just return the object
            if (oType.Is(desiredType))
            {
                return o;
            }

            //  Attempt the conversion
            try
            {
                // Every branch inside this try that throws, such as a failed parse or
                // Convert.ChangeType, is caught below, and the method then returns desiredType's
                // default instead of propagating the exception.
                if (oType != typeof(String) && desiredType == typeof(String))
                {
                    //  Converting to a string from another type
                    if (oType == typeof(Boolean))
                    {
                        return (Boolean)o ? "True" : "False";
                    }
                    else if (oType == typeof(DateTime))
                    {
                        DateTime dt = (DateTime)o;
                        // DateTime.MaxValue becomes null rather than text, and any other date is
                        // formatted with DateTimeFormat.
                        return dt == DateTime.MaxValue ? null : dt.ToString(DateTimeFormat);
                    }
                    else if (oType == typeof(byte[]))
                    {
                        // Bytes are decoded as ASCII text.
                        return Encoding.ASCII.GetString((byte[])o);
                    }
                    else if (oType.IsCollection())
                    {
                        // Items are joined with no separator, so a list holding 1, 2 and 3 becomes
                        // "123", and an empty collection becomes null.
                        return ((ICollection)o).ToSeparatedString();
                    }
                    else if (oType.IsValueType
                        && oType.IsEnum == false)
                    {
                        // A non-enum value type equal to GetDefaultValue for its own type yields
                        // null instead of text. Other values fall through to ToString below.
                        if(object.Equals(o, oType.GetDefaultValue()))
                        {
                            return null;
                        }
                    }

                    // The out flag is true only on this path, where no specific string rule
                    // applied and the object's own ToString was used.
                    defaultToString = true;
                    return o.ToString();
                }
                else if (o is String s)
                {
                    //  Converting from a string to another type
                    if (desiredType == typeof(Boolean))
                    {
                        return s.IsTrue();
                    }
                    else if (desiredType.IsEnum == true)
                    {
                        // Parsing ignores case. An unknown name throws, and the catch then returns
                        // the enum type's default.
                        return Enum.Parse(desiredType, s, true);
                    }
                    else if (desiredType == typeof(Guid))
                    {
                        return new Guid(s);
                    }
                    else if (desiredType == typeof(DateTime))
                    {
                        // Strings are read with the same DateTimeFormat pattern used for
                        // formatting above.
                        return s.ToDateTime(DateTimeFormat);
                    }
                    else if (desiredType == typeof(TimeSpan))
                    {
                        return s.ToTimeSpan();
                    }
                    else if (desiredType == typeof(MailAddress))
                    {
                        return s.IsValidEmailAddress();
                    }
                    else if (desiredType == typeof(IPAddress))
                    {
                        // IPAddress.Parse throws on malformed text, so bad addresses end up as the
                        // default value.
                        return IPAddress.Parse(s);
                    }
                }
                
                // This point is reached by non-string sources, and by strings whose target matched
                // none of the rules above, for example string to int. A byte array must hold
                // exactly 16 bytes to become a Guid, or the constructor throws.
                if (oType == typeof(byte[]) && desiredType == typeof(Guid))
                {
                    return new Guid((byte[])o);
                }
                else if(desiredType.IsEnum == true
                    && oType.IsNumeric(true, false, true))
                {
                    // Enum.ToObject does not check that the number names a defined member, so any
                    // numeric value produces an enum value.
                    return Enum.ToObject(desiredType, o);
                }
                else if (oType == typeof(double) && desiredType == typeof(float)
                    || oType == typeof(float) && desiredType == typeof(double))
                {
                    // Goes through the text form, so 0.1f becomes the double 0.1 rather than the
                    // nearest double to the float's binary value.
                    return Convert.ChangeType(o.ToString(), desiredType);
                }
                else if (desiredType.IsArray == true)
                {
                    // An array source converts element by element into a new array of the target
                    // element type. Any other source is wrapped in a one-element array.
                    Type elementType = desiredType.GetElementType();
                    Array array;
                    if (oType.IsArray)
                    {
                        // Read through Array, so value-type arrays such as int[] convert item by
                        // item too.
                        Array objects = (Array)o;
                        int length = objects.Length;
                        array = Array.CreateInstance(elementType, length);
                        for (int i = 0; i < length; i++)
                        {
                            // Each element goes through the full conversion again, so an element
                            // that fails becomes the element type's default instead of failing the
                            // whole array.
                            array.SetValue(objects.GetValue(i).ChangeDataType(elementType), i);
                        }
                    }
                    else
                    {
                        array = Array.CreateInstance(elementType, 1);
                        array.SetValue(o.ChangeDataType(elementType), 0);
                    }
                    return array;
                }
                else if (oType.IsCollection() == true
                    && desiredType.IsCollection() == false)
                {
                    // A collection converting to a non-collection type uses only its first item.
                    // An empty collection falls through to the general Convert.ChangeType attempt.
                    IEnumerator enumerator = ((ICollection)o).GetEnumerator();
                    if (enumerator.MoveNext() == true)
                    {
                        return enumerator.Current.ChangeDataType(desiredType);
                    }
                }

                //  Attempt general conversion
                return Convert.ChangeType(o, desiredType);
            }
            catch { }

            //  Return a default value
            return desiredType.GetDefaultValue();
        }

        /// <summary>Converts the value of an object to an object of the specified type.</summary>
        /// <typeparam name="T">The desired to type which will return a conversion or a default value for the specified desired type.</typeparam>
        /// <param name="o">The object value to convert.</param>
        /// <returns></returns>
        public static T ChangeDataType<T>(this object o)
        {
            bool defaultToString;

            return o.ChangeDataType<T>(out defaultToString);
        }

        /// <summary>Converts the value of an object to an object of the specified type.</summary>
        /// <typeparam name="T">The desired to type which will return a conversion or a default value for the specified desired type.</typeparam>
        /// <param name="o">The object value to convert.</param>
        /// <param name="defaultToString">true to indicate the returned object has invoked ToString()</param>
        /// <returns></returns>
        public static T ChangeDataType<T>(this object o, out bool defaultToString)
        {
            // desiredType is typeof(T) and so never null. The object result is cast, or unboxed
            // for value types, to T.
            return (T)o.ChangeDataType(typeof(T), out defaultToString);
        }

        /// <summary>
        /// Unlike ChangeDataType, this path has no callback and no catch. Whitespace-only strings,
        /// null and DBNull give the target's default. Values are taken through double, integer
        /// targets are rounded away from zero and clamped to their range, and clamping raises
        /// OverflowException unless throwOverflow is false. For example, 2.5 to int gives 3, and
        /// 70000 to ushort gives 65535 or throws.
        /// </summary>
        public static object ChangeNumericType(this object o, Type desiredType, bool throwOverflow = true)
        {
            string oString = o as String;
            // A whitespace-only string such as "  " is treated as missing, so it converts to 0 for
            // numeric targets rather than failing to parse.
            if(oString != null && string.IsNullOrWhiteSpace(oString))
            {
                o = null;
            }

            // CheckNotNull with false does not throw; it reports null and DBNull.Value alike as
            // missing.
            if(o.CheckNotNull(false) == false)
            {
                // A null input returns the default of the desired type; string has no
                // parameterless constructor, so its default, null, is returned directly.
                return desiredType == typeof(string) ? null : Activator.CreateInstance(desiredType);
            }

            if(o?.GetType() == desiredType)
            {
                return o;
            }

            if (desiredType == typeof(string))
            {
                // A string source keeps its own text, and any other value uses ToString.
                return oString == null && o == null ? null : oString ?? o.ToString();
            }

            object result = null;
            bool overflow = false;

            // Everything goes through double first. A string is parsed here with the current
            // culture, and a value Convert cannot handle throws straight to the caller.
            double valueAsDouble = Convert.ToDouble(o);
            if(desiredType == typeof(double))
            {
                result = valueAsDouble;
            }
            else if (desiredType == typeof(float))
            {
                // A double beyond float's range converts to an infinity, which is then clamped to
                // float.MinValue or float.MaxValue and flagged as overflow.
                float f = Convert.ToSingle(valueAsDouble);
                if (float.IsNegativeInfinity(f))
                {
                    result = float.MinValue;
                    overflow = true;
                }
                else if (float.IsPositiveInfinity(f))
                {
                    result = float.MaxValue;
                    overflow = true;
                }
                else
                {
                    result = f;
                }
            }
            else if(desiredType == typeof(ushort)
                || desiredType == typeof(short)
                || desiredType == typeof(uint)
                || desiredType == typeof(int)
                || desiredType == typeof(ulong)
                || desiredType == typeof(long))
            {
                // Rounding happens before the range checks, so 65535.4 rounds to 65535 and fits a
                // ushort, while -0.5 rounds to -1 and is then clamped for unsigned targets.
                valueAsDouble = Convert.ToDouble(valueAsDouble.RoundEx());

                if (desiredType == typeof(ushort))
                {
                    // Negative input clamps to 0 for every unsigned target, for example -3 to
                    // ushort gives 0 and sets overflow.
                    if(valueAsDouble < 0)
                    {
                        result = UInt16.MinValue;
                        overflow = true;
                    }
                    else if (valueAsDouble > UInt16.MaxValue)
                    {
                        result = UInt16.MaxValue;
                        overflow = true;
                    }
                    else
                    {
                        result = (ushort)valueAsDouble;
                    }
                }
                else if (desiredType == typeof(short))
                {
                    if (valueAsDouble < Int16.MinValue)
                    {
                        result = Int16.MinValue;
                        overflow = true;
                    }
                    else if (valueAsDouble > Int16.MaxValue)
                    {
                        result = Int16.MaxValue;
                        overflow = true;
                    }
                    else
                    {
                        result = (short)valueAsDouble;
                    }
                }
                else if (desiredType == typeof(uint))
                {
                    if (valueAsDouble < 0)
                    {
                        result = UInt32.MinValue;
                        overflow = true;
                    }
                    else if (valueAsDouble > UInt32.MaxValue)
                    {
                        result = UInt32.MaxValue;
                        overflow = true;
                    }
                    else
                    {
                        result = (uint)valueAsDouble;
                    }
                }
                else if (desiredType == typeof(int))
                {
                    if (valueAsDouble < Int32.MinValue)
                    {
                        result = Int32.MinValue;
                        overflow = true;
                    }
                    else if (valueAsDouble > Int32.MaxValue)
                    {
                        result = Int32.MaxValue;
                        overflow = true;
                    }
                    else
                    {
                        result = (int)valueAsDouble;
                    }
                }
                else if (desiredType == typeof(ulong))
                {
                    if (valueAsDouble < 0)
                    {
                        result = UInt64.MinValue;
                        overflow = true;
                    }
                    else if (valueAsDouble > UInt64.MaxValue)
                    {
                        result = UInt64.MaxValue;
                        overflow = true;
                    }
                    else
                    {
                        result = (ulong)valueAsDouble;
                    }
                }
                else
                {
                    // The only integer target left at this point is long.
                    if (valueAsDouble < Int64.MinValue)
                    {
                        result = Int64.MinValue;
                        overflow = true;
                    }
                    else if (valueAsDouble > Int64.MaxValue)
                    {
                        result = Int64.MaxValue;
                        overflow = true;
                    }
                    else
                    {
                        result = (long)valueAsDouble;
                    }
                }
            }

            // Still null only when desiredType is none of double, float or the six integer types
            // handled above, for example decimal or byte.
            if(result == null)
            {
                throw new InvalidCastException("No type change conversion available");
            }

            // The clamped value was already computed, so with throwOverflow false it is returned
            // silently in place of the out-of-range input.
            if(throwOverflow && overflow)
            {
                throw new OverflowException(string.Format("{0} is not within the valid range for {1} objects.", o, desiredType.Name));
            }

            return result;
        }

        public static T ChangeNumericType<T>(this object o, bool throwOverflow = true)
        {
            return (T)o.ChangeNumericType(typeof(T), throwOverflow);
        }

        /// <summary>
        /// Both null and DBNull.Value count as missing. When throwException is false, this only
        /// reports the result. Without a paramName, the exception names "o".
        /// </summary>
        public static bool CheckNotNull(this object o, bool throwException = true, string paramName = null, string exceptionMessage = null)
        {
            bool result = (o != DBNull.Value && o != null);
            if (result == false && throwException)
            {
                if (paramName == null)
                {
                    paramName = "o";
                }
                if (exceptionMessage == null)
                {
                    throw new ArgumentNullException(paramName);
                }
                else
                {
                    throw new ArgumentNullException(paramName, exceptionMessage);
                }
            }
            return result;
        }

        /// <summary>
        /// Not an extension method. It builds a serializer for T and hands the text and optional
        /// encoding to DeserializeFromString.
        /// </summary>
        public static T FromXml<T>(string s, Encoding encoding = null)
        {
            return new XmlSerializer(typeof(T)).DeserializeFromString<T>(s, encoding);
        }

        /// <summary>
        /// For a static field the passed object is ignored. For an instance field a null object
        /// gives null without touching the field. An empty string value is reported as null.
        /// </summary>
        public static object GetFieldValue(this object o, FieldInfo fieldInfo)
        {
            object result = null;
            bool isStatic = fieldInfo.IsStatic;
            if (isStatic)
            {
                o = null;
            }
            if (o != null | isStatic)
            {
                result = fieldInfo.GetValue(o);
                string resultString = result as string;
                if(resultString != null 
                    && resultString.Length == 0)
                {
                    result = null;
                }
            }
            return result;
        }

        public static object GetPropertyValue(this object o, PropertyInfo propertyInfo)
        {
            object result = null;
            // Prefers the public getter and falls back to a non-public one. A property with no
            // getter at all yields null.
            MethodInfo methodInfo = propertyInfo.GetGetMethod(false) ?? propertyInfo.GetGetMethod(true);

            if (methodInfo != null)
            {
                bool isStatic = methodInfo.IsStatic;
                if (isStatic)
                {
                    o = null;
                }
                // Static properties read with a null target. Instance properties on a null object
                // return null, and empty strings are reported as null, as in GetFieldValue.
                if (o != null || isStatic)
                {
                    result = propertyInfo.GetValue(o, null);
                    string resultString = result as string;
                    if (resultString != null
                        && resultString.Length == 0)
                    {
                        result = null;
                    }
                }
            }

            return result;
        }

        public static bool IsNumericMaxValue(this object o, bool allowUnsigned, bool allowFloatingPoint, bool include64Bit)
        {
            return IsNumericMinMaxValue(o, allowUnsigned, allowFloatingPoint, include64Bit, false);
        }

        public static bool IsNumericMinValue(this object o, bool allowUnsigned, bool allowFloatingPoint, bool include64Bit)
        {
            return IsNumericMinMaxValue(o, allowUnsigned, allowFloatingPoint, include64Bit, true);
        }

        /// <summary>
        /// Returns false for any type that IsNumeric rejects under the given flags. Otherwise o is
        /// compared with object.Equals against its own type's GetMinValue or GetMaxValue result.
        /// </summary>
        private static bool IsNumericMinMaxValue(object o, bool allowUnsigned, bool allowFloatingPoint, bool include64Bit, bool minValue)
        {
            bool result = false;

            Type oType = o.GetType();
            if(oType.IsNumeric(allowUnsigned, allowFloatingPoint, include64Bit))
            {
                result = Object.Equals(minValue ? oType.GetMinValue() : oType.GetMaxValue(), o);
            }

            return result;
        }

        /// <summary>
        /// null, any value equal to its type's GetDefaultValue, and the empty string all count as
        /// not valid. For example 0 gives false, 5 gives true, and "" gives false.
        /// </summary>
        public static bool IsValid(this object o)
        {
            if(o == null)
            {
                return false;
            }

            bool result = !Object.Equals(o, o.GetType().GetDefaultValue());
            if(result && o is string s)
            {
                result = !string.IsNullOrEmpty(s);
            }

            return result;
        }
        
        /// <summary>
        /// The value is coerced to the property's type first. The setter runs only when the coerced
        /// value differs from the current one, so the return value reports whether a write actually
        /// happened.
        /// </summary>
        public static bool SetPropertyValue(this object o, PropertyInfo propertyInfo, object value)
        {
            bool result = false;
            value = value.ChangeDataType(propertyInfo.PropertyType);
            if (Object.Equals(value, propertyInfo.GetValue(o, null)) == false)
            {
                propertyInfo.SetValue(o, value, null);
                result = true;
            }
            return result;
        }
        
        public static T LazyCreate<T>(this T o)
        {
            return o.LazyCreate(out _);
        }

        /// <summary>
        /// Object.Equals(null, o) compiles for an unconstrained T. A non-null value type is never
        /// replaced. created is true only when CreateObject returned a non-null instance.
        /// </summary>
        public static T LazyCreate<T>(this T o, out bool created)
        {
            created = false;
            if (Object.Equals(null, o))
            {
                o = (T)typeof(T).CreateObject();
                created = !Object.Equals(null, o);
            }
            return o;
        }

        /// <summary>
        /// Not an extension method. The caller's variable is overwritten only when a new instance
        /// was actually created.
        /// </summary>
        public static bool LazyCreate<T>(ref T o)
        {
            T result = o.LazyCreate(out bool created);
            if (created)
            {
                o = result;
            }
            return created;
        }
        
        /// <summary>Outputs an object to a readable format.</summary>
        /// <param name="o">The object to output.</param>
        public static string ToReadable(this object o, bool forceLowerCase = false)
        {
            // Returns null rather than an empty string when nothing was appended, for example for
            // a null object.
            StringBuilder builder = new StringBuilder();

            builder.ToReadable(o, forceLowerCase);

            return builder.Length > 0 ? builder.ToString() : null;
        }

        public static string ToXml(this object o)
        {
            // Uses the object's runtime type rather than its static type, so derived-class members
            // are serialized. A null object throws at GetType.
            return (new XmlSerializer(o.GetType())).SerializeToString(o);
        }
    }
}
