// Stand-in for the maker's drawing library, written from its callers in CalvoRio.Aviation.BuildLog and CalvoRio.WinForms.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CalvoRio.Drawing.Shapes
{
    /// <summary>
    /// Knows the shape types a designer can offer, found in the loaded assemblies. Used as a
    /// singleton, hence the non-public constructor.
    /// </summary>
    public class ShapeManager
    {
        private readonly List<ShapeAttributes> _attributes = new List<ShapeAttributes>();

        private readonly HashSet<Assembly> _assemblies = new HashSet<Assembly>();

        private ShapeManager()
        {
            AddAssembly(typeof(Shape).Assembly);
        }

        /// <summary>
        /// Registers the shape types of every assembly loaded so far; assemblies already seen are
        /// skipped.
        /// </summary>
        public void AddAllAssemblies()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                AddAssembly(assembly);
            }
        }

        /// <summary>
        /// Calls back with each shape type's attributes, grouped; the group name is given with the
        /// first entry of each group only, and null otherwise.
        /// </summary>
        public void Enum(Action<ShapeAttributes, string, string> callback)
        {
            foreach (var group in _attributes.GroupBy(a => a.GroupName).OrderBy(g => g.Key, StringComparer.CurrentCulture))
            {
                var groupName = group.Key;
                foreach (var attributes in group.OrderBy(a => a.ShortName, StringComparer.CurrentCulture))
                {
                    callback(attributes, groupName, attributes.ShortName);
                    groupName = null;
                }
            }
        }

        private void AddAssembly(Assembly assembly)
        {
            var own = typeof(Shape).Assembly;
            if (assembly.IsDynamic || !_assemblies.Add(assembly))
            {
                return;
            }
            if (assembly != own && assembly.GetReferencedAssemblies().All(name => name.Name != own.GetName().Name))
            {
                return;
            }

            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }

            foreach (var type in types)
            {
                if (!type.IsAbstract && typeof(Shape).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    ShapeAttributes attributes;
                    using (var shape = (Shape)Activator.CreateInstance(type))
                    {
                        attributes = shape.Attributes;
                    }

                    // A type listed under a group and declaring its own attributes is offered once.
                    if (attributes.GroupName != null && attributes.ShapeType == type && !_attributes.Contains(attributes))
                    {
                        _attributes.Add(attributes);
                    }
                }
            }
        }
    }
}
