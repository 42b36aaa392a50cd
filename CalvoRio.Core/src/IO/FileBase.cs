/*
 * Base for file wrappers: holds a file name, an extension and a dialog filter, and builds a
 * default file name from FileLocation when none is set. Read() and Write() pass FileName to
 * virtual overloads, which throw NotSupportedException unless a subclass overrides them.
 */
using System;
using System.IO;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Core.IO
{
    public class FileBase
    {
        #region Constructors

        private const string DefaultFileExtensionConst = "txt";
        private const string DefaultFileFilterConst = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";

        /// <summary>
        /// The other constructors chain here first, so FileLocation is UserDataDirectory unless
        /// they replace it.
        /// </summary>
        public FileBase()
        {
            FileLocation = FileLocations.UserDataDirectory;
        }

        public FileBase(string fileName = null)
            : this()
        {
            FileName = fileName;
        }

        public FileBase(FileLocations fileLocation)
            : this()
        {
            FileLocation = fileLocation;
        }

        #endregion

        #region Properties

        public string AlternateFileName { get; set; }

        public virtual string DefaultFileExtension => DefaultFileExtensionConst;

        public virtual string DefaultFileFilter => DefaultFileFilterConst;

        /// <summary>
        /// Reading FileName here can build and cache the default name.
        /// </summary>
        public bool Exists => FileName != null && File.Exists(FileName);

        public string FileExtension
        {
            // While no extension is set, the default applies, which a subclass may override.
            get => _fileExtension ?? DefaultFileExtension;

            set => Utility.SetValue(ref _fileExtension, value);
        }
        private string _fileExtension;

        public string FileFilter
        {
            get => _fileFilter ?? DefaultFileFilter;

            set => Utility.SetValue(ref _fileFilter, value);
        }
        private string _fileFilter;

        public FileLocations FileLocation { get; set; }

        public string FileName
        {
            get
            {
                // The built name is cached in _fileName, so it is computed only on the first read;
                // FileLocation None leaves it null.
                if (_fileName == null && FileLocation != FileLocations.None)
                {
                    if (FileLocation == FileLocations.UserDataDirectory)
                    {
                        var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        // For example, the local application data folder is combined with
                        // AlternateFileName or, when that is null, the application file name.
                        if (StringExtension.StringOrNull(ref folder) && Directory.Exists(folder))
                            _fileName = Path.Combine(folder, AlternateFileName ?? Utility.GetApplicationFileName(true));
                    }

                    if (_fileName == null)
                    {
                        // Used when the location is not UserDataDirectory or the data folder could
                        // not be used.
                        _fileName = Utility.GetApplicationFileName(false);
                    }

                    // The extension is added in both branches, including to AlternateFileName, so
                    // that name should not already carry one.
                    _fileName = _fileName + "." + FileExtension;
                }

                return _fileName;
            }
            set => Utility.SetValue(ref _fileName, value);
        }
        private string _fileName;

        #endregion

        #region Methods

        public void Read() => Read(FileName);

        public virtual void Read(string fileName) => throw new NotSupportedException();

        public void Write() => Write(FileName);

        public virtual void Write(string fileName) => throw new NotSupportedException();

        #endregion
    }
}
