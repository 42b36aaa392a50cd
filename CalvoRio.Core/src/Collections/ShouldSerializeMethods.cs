/*
 * Finds and caches the ShouldSerialize methods of each type and runs them on objects. A
 * ShouldSerialize method here is a public instance method that takes no parameters, returns bool
 * and has a name starting with 'ShouldSerialize'. ShouldSerialize, ShouldSerializeEx and
 * ShouldSerializeEx2 all go through AddTypeInternal, which scans a type on first use. The answer
 * is the first such method that returns true for the object.
 */
namespace CalvoRio.Core.Collections
{
    using System;
    using System.Collections.Generic;
    using CalvoRio.Core.Extensions;
    using System.Reflection;

    public class ShouldSerializeMethods
    {
        private Dictionary<Type, List<MethodInfo>> Map { get; } = new Dictionary<Type, List<MethodInfo>>();
        private List<Assembly> AddedAssemblies { get; } = new List<Assembly>();

        private ShouldSerializeMethods()
        {
        }

        public bool AddAssembly(Assembly assembly = null, string limitToNamespace = null)
        {
            if (assembly == null)
            {
                // Called here, GetCallingAssembly gives the assembly of the code that called
                // AddAssembly.
                assembly = Assembly.GetCallingAssembly();
            }

            var result = false;

            // Each assembly is scanned only once. A second call returns false, even with a
            // different namespace filter.
            if (!this.AddedAssemblies.Contains(assembly))
            {
                this.AddedAssemblies.Add(assembly);

                foreach (var type in assembly.GetExportedTypes())
                {
                    // The filter is a plain prefix test, so 'App.Data' also takes in types from
                    // 'App.DataAccess'.
                    if ((limitToNamespace == null) || ((type.Namespace != null) && type.Namespace.StartsWith(limitToNamespace)))
                    {
                        if (this.AddType(type))
                        {
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        public bool AddType(Type type)
        {
            return this.AddTypeInternal(type)?.Count > 0;
        }

        private List<MethodInfo> AddTypeInternal(Type type)
        {
            if (!this.Map.TryGetValue(type, out var methods))
            {
                methods = new List<MethodInfo>();

                foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    if ((method.ReturnType == typeof(bool)) &&
                        (method.GetParameters().Length == 0)&&
                        method.Name.StartsWith("ShouldSerialize"))
                    {
                        methods.Add(method);
                    }
                }

                // Types with no matching method are not stored, so each call for them repeats the
                // reflection scan and yields null.
                if (methods.Count > 0)
                {
                    this.Map.Add(type, methods);
                }
                else
                {
                    methods = null;
                }
            }

            return methods;
        }

        public bool ShouldSerialize(object o)
        {
            return (this.ShouldSerializeEx(o) != null);
        }

        public MethodInfo ShouldSerializeEx(object o)
        {
            MethodInfo result = null;
            // o must not be null. Its runtime type, not a declared base type, decides which
            // methods are used.
            var methods = this.AddTypeInternal(o.GetType());

            if (methods != null)
            {
                foreach (var method in methods)
                {
                    // The methods run in the order GetMethods returned them, and the first one to
                    // return true wins. If every method returns false, the result is null.
                    if ((bool) method.Invoke(o, null))
                    {
                        result = method;
                        break;
                    }
                }
            }

            return result;
        }

        public string ShouldSerializeEx2(object o)
        {
            string result = null;
            var method = this.ShouldSerializeEx(o);

            if (method != null)
            {
                // For example, a ShouldSerializeName declared on App.Person that returns true
                // yields 'App.Person.ShouldSerializeName'.
                result = $"{method.DeclaringType?.FullName}.{method.Name}";
            }

            return result;
        }
    }
}
