/*
 * Maps types to serialized type and assembly names and back. Add registers a type once; its names
 * default to the type's Name and its assembly's FullName. BindToName and BindToType look in that
 * map first. Only after that do they ask the BindName or BindType handlers, one at a time, until
 * one returns a non-null result. A lookup that nothing matches yields null.
 */
namespace CalvoRio.Core.Collections
{
    using System;
    using System.Collections.Generic;
    using CalvoRio.Core.Extensions;
    using System.Reflection;

    public class SerializationBinder
    {
        public class TypeInformation
        {
            /// <summary>
            /// Both names go through StringOrNull first. A null result falls back to type.Name and
            /// type.Assembly.FullName.
            /// </summary>
            public TypeInformation(Type type, string typeName = null, string assemblyName = null)
            {
                StringExtension.StringOrNull(ref typeName, true, false);
                StringExtension.StringOrNull(ref assemblyName, true, false);

                this.TypeName     = typeName     ?? type.Name;
                this.AssemblyName = assemblyName ?? type.Assembly.FullName;
            }

            public string AssemblyName { get; }
            public string TypeName     { get; }
        }

        private Dictionary<Type, TypeInformation> Map { get; } = new Dictionary<Type, TypeInformation>();

        private SerializationBinder()
        {
        }

        public Type BindToType(string assemblyName, string typeName)
        {
            Type type = null;
            // A match on both names ends the scan at once, and both comparisons ignore case. A
            // match on the type name alone is only remembered; with several such matches, the last
            // one in dictionary order wins.
            foreach (var kvp in this.Map)
            {
                var assemblyMatched = string.Equals(kvp.Value.AssemblyName, assemblyName, StringComparison.OrdinalIgnoreCase);
                var typeMatched     = string.Equals(kvp.Value.TypeName,     typeName,     StringComparison.OrdinalIgnoreCase);

                if (assemblyMatched && typeMatched)
                {
                    type = kvp.Key;
                    break;
                }

                if (typeMatched)
                {
                    type = kvp.Key;
                }
            }

            if ((type == null) && (this.BindType != null))
            {
                var args = new object[] {assemblyName, typeName};

                // The handlers are invoked one by one rather than by raising the event, so the
                // first non-null Type stops the loop. A multicast call would return only the last
                // handler's value.
                foreach (var del in BindType.GetInvocationList())
                {
                    // We are guaranteed this delegate returns a Type because the event is defined as Func<string, string, Type>.
                    type = (Type) del.Method.Invoke(del.Target, args);

                    if (type != null)
                    {
                        break;
                    }
                }
            }

            return type;
        }

        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            if (this.Map.TryGetValue(serializedType, out var ti))
            {
                assemblyName = ti.AssemblyName;
                typeName     = ti.TypeName;
            }
            else
            {
                // Both outputs start as null, so they stay null when no handler supplies a result.
                assemblyName = typeName = null;

                if (this.BindName != null)
                {
                    var args = new object[] {serializedType};

                    foreach (var del in BindName.GetInvocationList())
                    {
                        // This delegate returns a TypeInformation because our event is declared as Func<Type, TypeInformation>
                        ti = (TypeInformation) del.Method.Invoke(del.Target, args);

                        if (ti != null)
                        {
                            assemblyName = ti.AssemblyName;
                            typeName     = ti.TypeName;
                            break;
                        }
                    }
                }
            }
        }

        public event Func<string, string, Type>   BindType;
        public event Func<Type, TypeInformation>  BindName;
        public void Add(Type serializedType, string typeName = null, string assemblyName = null)
        {
            // A type that is already present keeps its first names; a later Add with different
            // names is ignored.
            if (!this.Map.ContainsKey(serializedType))
            {
                this.Map.Add(serializedType, new TypeInformation(serializedType, typeName, assemblyName));
            }
        }
    }
}
