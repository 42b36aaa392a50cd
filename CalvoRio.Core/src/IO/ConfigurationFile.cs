/*
 * Reads and writes key=value text files on top of TextFile, either through a string dictionary or
 * by mapping properties of registered objects. During Read, each raw line reaches OnLine, which
 * skips comment lines and lines that fail StringOrNull, splits the rest into a key and a value,
 * stores them in the dictionary held in _dictionary for a Read(dictionary) call, and raises
 * LineRead. Objects registered in ReflectionObjects under unique names have their
 * ConfigurationFileSerializable properties read from and written to keys of the form
 * "name.Property". Writing replaces Lines with an optional header and the pairs, then writes the
 * file through TextFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvoRio.Core.Extensions;
using CalvoRio.Core.Patterns;

namespace CalvoRio.Core.IO
{
    public class ConfigurationFile : TextFile
    {
        #region Constructors

        /// <summary>
        /// A null name is passed on, so FileBase builds the name from FileLocation, which defaults
        /// to the user data folder.
        /// </summary>
        public ConfigurationFile()
            : this(null)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The header lines all begin with '#', so IsComment skips them when the file is read back.
        /// </summary>
        public bool WriteHeader { get; set; } = true;

        #endregion

        #region Constructors

        public ConfigurationFile(string fileName)
            : base(fileName)
        {
        }

        public ConfigurationFile(FileLocations fileLocation)
            : base(fileLocation)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// FileBase uses this when it builds a default name, giving for example the application
        /// name plus ".conf".
        /// </summary>
        public override string DefaultFileExtension => "conf";

        public override string DefaultFileFilter => "Configuration Files (*.conf)|*.conf|All Files (*.*)|*.*";

        #endregion

        #region Methods

        /// <summary>
        /// This throws when a type has no readable marked property, so such an object can neither
        /// be registered (see ReflectionObjectsAdding) nor serialized.
        /// </summary>
        private static Collections.StringList GetReflectionPropertyNames(Type type)
        {
            var names = new Collections.StringList();
            var properties = type.GetPropertiesEx();
            foreach (var item in properties)
            {
                if (item.CanRead && item.GetCustomAttributes(typeof(ConfigurationFileSerializable), false).Length > 0)
                    names.Add(item.Name);
            }

            if (names.Count == 0)
                throw new InvalidOperationException("The ReflectionObject of type " + type.GetDisplayName() + " did not have any properties decorated with the ConfigurationFileSerializable attribute.");

            return names;
        }

        /// <summary>
        /// The registered objects are the keys, and their property names are gathered again on
        /// every call.
        /// </summary>
        private Dictionary<object, Collections.StringList> GetReflectionProperties()
        {
            var properties = new Dictionary<object, Collections.StringList>();
            foreach (var key in ReflectionObjects.Keys)
            {
                properties[key] = GetReflectionPropertyNames(key.GetType());
            }
            return properties;
        }

        #endregion

        #region Events

        /// <summary>
        /// Through a ConfigurationFile reference, LineRead names this event, which hides TextFile's
        /// LineRead delegate; this event gets the split key and value but cannot stop the read.
        /// </summary>
        public delegate void LineReadHandlerEx(ConfigurationFile sender, int lineNumber, string key, string value);

        public event LineReadHandlerEx LineRead;

        #endregion

        #region Read

        protected override void OnLine(int lineNumber, string line)
        {
            // While ReadAddsToLines is true, the base adds every raw line, comments included, to
            // Lines; Write clears them before writing.
            base.OnLine(lineNumber, line);

            if (StringExtension.StringOrNull(ref line) && !IsComment(line) && line.SplitKeyValue(out var key, out var value))
            {
                // _dictionary is set only inside Read(dictionary, ...), and when a key repeats,
                // the later line's value overwrites the earlier one.
                if (_dictionary != null)
                    _dictionary[key] = value;
                OnLine(lineNumber, key, value);
            }
        }

        protected virtual void OnLine(int lineNumber, string key, string value)
        {
            LineRead?.Invoke(this, lineNumber, key, value);
        }

        private IDictionary<string, string> _dictionary;

        /// <summary>
        /// The target dictionary is held in a field for the length of the read. The field is
        /// cleared even if Read throws, so a later plain Read fills no dictionary.
        /// </summary>
        public void Read(IDictionary<string, string> dictionary, string fileName = null)
        {
            _dictionary = dictionary;
            try
            {
                // This calls the overridden TextFile.Read, which falls back to FileName when
                // fileName is null or empty.
                Read(fileName);
            }
            finally
            {
                _dictionary = null;
            }
        }

        public Collections.StringDictionary ReadAsDictionary(string fileName = null)
        {
            var dictionary = new Collections.StringDictionary();
            Read(dictionary, fileName);
            return dictionary;
        }

        /// <summary>
        /// Returns true when at least one property was actually set; keys missing from the file
        /// leave their properties as they were.
        /// </summary>
        public bool ReadUsingReflection(string fileName = null)
        {
            if (ReflectionObjects.Count == 0)
                throw new InvalidOperationException("There are no objects in the ReflectionObjects collection. It is not possible to read the configuration into this collection.");

            var modified = false;
            var input = ReadAsDictionary(fileName);
            if (input.Count > 0)
            {
                var properties = GetReflectionProperties();
                foreach (var entry in properties)
                {
                    var key = entry.Key;
                    var type = key.GetType();

                    // For example, an object registered as "Window" has its Width property read
                    // from the key "Window.Width".
                    var prefix = ReflectionObjects[key] + ".";
                    var reflectionProperties = entry.Value;
                    foreach (var name in reflectionProperties)
                    {
                        if (input.TryGetValue(prefix + name, out var value))
                        {
                            var property = type.FindPropertyInfo(name);
                            if (property != null && key.SetPropertyValue(property, value))
                                modified = true;
                        }
                    }
                }
            }

            return modified;
        }

        #endregion

        #region ReflectionObjects

        /// <summary>
        /// The collection is created on first access, and the Adding check is hooked in the branch
        /// where LazyCreate returns true.
        /// </summary>
        public Collections.DictionaryEx<object, string> ReflectionObjects
        {
            get
            {
                if (ObjectExtension.LazyCreate(ref _reflectionObjects))
                {
                    _reflectionObjects.Adding += ReflectionObjectsAdding;
                }
                return _reflectionObjects;
            }
        }
        private Collections.DictionaryEx<object, string> _reflectionObjects;

        /// <summary>
        /// Each object being added is checked: its name must be unique, and its type must have at
        /// least one marked property, because GetReflectionPropertyNames throws otherwise; the
        /// returned list is discarded.
        /// </summary>
        private static void ReflectionObjectsAdding(Collections.DictionaryEx<object, string> sender, object key, string value)
        {
            if (sender.ContainsValue(value))
                throw new ArgumentException("The configuration already has an object named " + value + ". A unique name must be used.", nameof(value));

            GetReflectionPropertyNames(key.GetType());
        }

        #endregion

        #region Write

        public void Write(IDictionary<string, string> dictionary, string fileName = null)
        {
            // Clearing drops lines gathered by an earlier Read, so they are not written again.
            Lines.Clear();

            if (WriteHeader)
            {

                Lines.Add("# V1.00");
                Lines.Add("# This file is automatically generated and updated.");
                Lines.Add("# It should not be modified except by the client software.");
                Lines.Add("# Changes made to this file by hand may cause problems or may be lost.");
            }

            // A pair is written as key=value only when both its value and its key pass
            // StringOrNull; other pairs are left out.
            foreach (var kvp in dictionary)
            {
                var value = kvp.Value;
                if (StringExtension.StringOrNull(ref value))
                {
                    var key = kvp.Key;
                    if (StringExtension.StringOrNull(ref key))
                        Lines.Add(key + '=' + value);
                }
            }
            // This goes to TextFile.Write, which writes the contents of Lines.
            Write(fileName);
        }

        public void WriteUsingReflection(string fileName = null)
        {
            if (ReflectionObjects.Count == 0)
                throw new InvalidOperationException("There are no objects in the ReflectionObjects collection. It is not possible to write the configuration from this collection.");

            var output = new Collections.StringDictionary();

            var properties = GetReflectionProperties();
            foreach (var kvp in properties)
            {
                var type = kvp.Key.GetType();
                var prefix = ReflectionObjects[kvp.Key] + ".";
                var names = kvp.Value;
                foreach (var name in names)
                {
                    var property = type.FindPropertyInfo(name);
                    // A null property value, or one that ChangeDataType does not turn into a
                    // string, fails the pattern and its key is not written.
                    if (property != null && kvp.Key.GetPropertyValue(property)?.ChangeDataType(typeof(string)) is string value)
                        output[prefix + name] = value;
                }
            }

            // The output goes through Write(dictionary), so the header and the pair filter apply
            // here too.
            Write(output, fileName);
        }

        #endregion
    }
}
