/*
 * Turns command-line arguments into name-value pairs plus a separate list of file names.
 * Initialize clears both and then handles each argument in turn: it strips every leading '-' or
 * '/', splits the rest on '=', and stores the result either as a name-value pair or as a file
 * name. Name lookups ignore case unless another StringComparison is passed.
 */
namespace CalvoRio.Core.Collections
{
    using Extensions;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using CalvoRio.Core.Patterns;

    [SingletonObject]
    public class CommandLineParameters : NameValueList<string>
    {
        private readonly StringList _fileNames = new StringList();

        #region Constructors

        private CommandLineParameters()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The file names are cleared as well, so a repeated Initialize starts from an empty state.
        /// </summary>
        public override void Clear()
        {
            _fileNames.Clear();
            base.Clear();
        }

        public bool Contains(string name, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
        {
            return this.IndexOfNamedObject(name, comparison) > -1;
        }

        /// <summary>
        /// FileName is the first file name collected, or null when there is none.
        /// </summary>
        public string FileName => (_fileNames.Count > 0) ? _fileNames[0] : null;

        public IEnumerable<string> FileNames => _fileNames;

        public string GetValue(string name, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
        {
            var index = this.IndexOfNamedObject(name, comparison);
            return (index > -1) ? this[index].Value : null;
        }

        public void Initialize(string[] args)
        {
            this.Clear();

            foreach (var arg in args)
            {
                var currArg = arg;

                if (StringExtension.StringOrNull(ref currArg, true, false))
                {
                    var switchRemoved = false;

                    // The loop removes any run of prefixes, such as '--name' or '-/name'. Once a
                    // prefix is removed, switchRemoved forces the argument to be stored as a name
                    // even when it has no '='.
                    while (currArg.StartsWith("-") || currArg.StartsWith("/"))
                    {
                        switchRemoved = true;
                        currArg       = currArg.Substring(1);
                    }

                    if (StringExtension.StringOrNull(ref currArg, true, false))
                    {
                        // An argument with no prefix whose split fails goes to the file names when
                        // AddEx accepts it, and nulling key keeps it out of the name-value list.
                        // For example, '/v' is stored under the name 'v', with an empty value if
                        // the split gives none.
                        if (!currArg.SplitKeyValue(out var key, out var value, '=') &&
                            !switchRemoved                                          &&
                            _fileNames.AddEx(key))
                        {
                            key = null;
                        }

                        if (key != null)
                        {
                            this.Add(new NameValue<string>(key, value ?? string.Empty));
                        }
                    }
                }
            }

            // The flags are reset after parsing so the freshly loaded arguments do not count as
            // pending changes.
            this.IsDirty          = false;
            _fileNames.IsDirty = false;
        }

        #endregion
    }
}
