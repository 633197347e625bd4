/*
 * Creates an empty file in the temp folder when constructed and deletes it when disposed or
 * finalized, unless Keep is true by then. With shortLived the file also gets the Temporary
 * attribute.
 */
using System;
using System.IO;

namespace Shared.Core.Common
{
    public class TemporaryFile : IDisposable
    {
        private bool _isDisposed;

        #region Attributes
        private bool    _keep;
        private string  _path;

        public bool Keep
        {
            get
            {
                return _keep;
            }
            set
            {
                _keep = value;
            }
        }
        public string Path
        {
            get
            {
                return _path;
            }
            private set
            {
                _path = value;
            }
        }

        #endregion

        #region methods

        public TemporaryFile()
            : this(false)
        {
        }

        public TemporaryFile(bool shortLived)
        {
            Path = CreateTemporaryFile(shortLived);
        }

        ~TemporaryFile()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(false);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag means deletion is attempted at most once, whether by Dispose or by the
            // finalizer.
            if (_isDisposed)
                return;
            _isDisposed = true;

            // Keep is read only at this point, so setting it at any time beforehand lets the file
            // outlive the object.
            if (!Keep)
            {
                CoreTools.DeleteFileQuietly(Path);
            }
        }

        public static string CreateTemporaryFile(bool shortLived)
        {
            var path = System.IO.Path.GetTempFileName();
            if (shortLived)
            {
                // Adds Temporary to the file's current attributes rather than replacing them.
                File.SetAttributes(path, File.GetAttributes(path) | FileAttributes.Temporary);
            }
            return path;
        }
        #endregion
    }
}
