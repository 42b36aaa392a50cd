/*
 * Extension methods on Assembly that copy a manifest resource to a file, resolve the folder or
 * full path an assembly was loaded from, and create a Singleton<T> for each type marked with
 * SingletonObjectAttribute. The methods share no state and need no calling order. GetPath and
 * InitializeSingletons pick a default assembly when passed null; ExtractEmbeddedResourceToFile
 * does not.
 */
using System;
using System.IO;
using System.Reflection;
using CalvoRio.Core.Patterns;

namespace CalvoRio.Core.Extensions
{
    public static class AssemblyExtension
    {
        #region Methods

        /// <summary>
        /// FileMode.Create overwrites an existing file, and FileShare.None keeps other openers out
        /// while the copy runs.
        /// </summary>
        public static void ExtractEmbeddedResourceToFile(this Assembly assembly, string resourceName, string fileName)
        {
            var stream = assembly.GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                // Shouldn't ever get into this situation, but just in case...
                throw new InvalidOperationException("The specified embedded resource named '" + resourceName + "' could not be read.");
            }

            // Wrapping the stream in using disposes the resource stream even when opening or
            // writing the target file throws.
            using (stream)
            {
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    stream.CopyTo(fs);
                }
            }
        }

        /// <summary>
        /// Get the current directory of the application. This call checks
        /// both the Assembly.GetEntryAssembly() and Assembly.GetExecutingAssembly()
        /// since the Entry assembly is null on creation. It also removes File
        /// references leading to the assembly path.
        /// </summary>
        public static string GetPath(this Assembly assembly, bool pathOnly = true)
        {
            // The entry assembly comes first; the executing assembly, this library, is the
            // fallback when there is no entry assembly.
            if (assembly == null)
                assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

            var path = new Uri(assembly.CodeBase).LocalPath;

            // When pathOnly is true, the file name is dropped, so C:\app\app.exe becomes C:\app;
            // when it is false, the full file path is returned.
            if (StringExtension.StringOrNull(ref path) && pathOnly)
                Utility.SetValue(ref path, Path.GetDirectoryName(path), true);

            return path;
        }

        public static int InitializeSingletons(this Assembly assembly)
        {
            var created = 0;
            var emptyArray = new Type[0];
            // GetCallingAssembly here gives the assembly whose code called InitializeSingletons.
            if (assembly == null)
                assembly = Assembly.GetCallingAssembly();
            foreach (var type in assembly.GetTypes())
            {
                if (type.GetCustomAttributes(typeof(SingletonObjectAttribute), false).Length > 0)
                {
                    // Only non-public parameterless instance constructors are found, and IsPrivate
                    // then rejects protected or internal ones, so those types also end in the
                    // exception below.
                    var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, emptyArray, null);
                    if (constructor != null && constructor.IsPrivate)
                    {
                        var generic = new Type[] { type };
                        // Activator builds Singleton<T> closed over the marked type through its
                        // public parameterless constructor, and the returned object is not kept.
                        Activator.CreateInstance(typeof(Singleton<>).MakeGenericType(generic));
                        created++;
                    }
                    else
                    {
                        throw new InvalidOperationException("The type " + type.FullName + " is marked with the SingletonObject attribute, but does not have a private default constructor.");
                    }
                }
            }

            // The count of marked types processed, which is 0 when the assembly has none.
            return created;
        }

        #endregion
    }
}
