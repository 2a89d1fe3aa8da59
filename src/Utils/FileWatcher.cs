/*
 * Watches a set of files and relays each change or rename to OnReload through the owner's Invoke.
 * WatchFiles replaces all earlier watchers with one FileSystemWatcher per path, each filtered to
 * that file name in its directory. EnableRaisingEvents pauses or resumes all of them at once, and
 * Dispose stops and forgets them. FileUsed separately probes whether a file can be opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Diagdata.Utils
{
    class FileWatcher
    {
        private Diagdata _Owner;

        public delegate void ReloadEvent(object sender, FileSystemEventArgs e);
        public event ReloadEvent OnReload;
        /// <summary>
        /// Holds every watcher made by the last WatchFiles call, including ones whose path setup
        /// failed.
        /// </summary>
        private List<FileSystemWatcher> _AllFileSystemWatcher = new List<FileSystemWatcher>();

        public FileWatcher()
        {
        }

        public void Dispose()
        {
            for (int i=0;i<_AllFileSystemWatcher.Count;i++)
            {
                    _AllFileSystemWatcher[i].EnableRaisingEvents=false;
            }
            _AllFileSystemWatcher.Clear() ;
        }

        public void WatchFiles(Diagdata owner, string[] filesToWatch )
        {
            _Owner = owner;
            CreateFileSystemWatcher(filesToWatch);
        }

        private void CreateFileSystemWatcher(string[] filesToWatch)
        {
            FileSystemWatcher _ConfigWatcher;
            // Stopping and clearing the earlier watchers first makes each call replace the watched
            // set rather than add to it.
            Dispose();
            for (int i=0;i<filesToWatch.Count();i++)
            {
                string s = filesToWatch[i];
                _ConfigWatcher = new FileSystemWatcher();
                _ConfigWatcher.Changed += OnFileChanged;
                _ConfigWatcher.Renamed += OnFileChanged;
                // On Windows LastAccess is included, so reading a file can raise a reload as well as
                // writing it. Elsewhere every read is an access; there FileName reports a file
                // replaced by a renamed copy (editors, sed -i) as Renamed.
                _ConfigWatcher.NotifyFilter = Environment.OSVersion.Platform == PlatformID.Win32NT
                    ? NotifyFilters.LastWrite | NotifyFilters.LastAccess : NotifyFilters.LastWrite | NotifyFilters.FileName;
                // An invalid or missing directory throws here; the error is swallowed and the
                // watcher is still added, with events not enabled at this point.
                try
                {
                    _ConfigWatcher.Path = Path.GetDirectoryName(s);
                    _ConfigWatcher.Filter = Path.GetFileName(s);
                    _ConfigWatcher.EnableRaisingEvents = true;
                }
                catch { }
                _AllFileSystemWatcher.Add(_ConfigWatcher);

            }
        }

        private void OnFileChanged(Object source, FileSystemEventArgs e)
        {
            // Watcher events arrive on a thread-pool thread, so OnReload is run through the
            // owner's Invoke, with the owner passed as sender.
            this._Owner.Invoke(OnReload,_Owner,e);
        }

        public bool EnableRaisingEvents
        {
            set
            {
                for (int i=0;i<_AllFileSystemWatcher.Count();i++)
                {
                    _AllFileSystemWatcher[i].EnableRaisingEvents = value;
                }

            }
        }


        /// <summary>
        /// Returns true when the file cannot be opened read-write, or then cannot be opened for
        /// reading with read-write sharing; false only when both succeed. OpenOrCreate means the
        /// first probe creates a missing file.
        /// </summary>
        public static bool FileUsed(string name)
        {
            FileStream stream = null;
            try
            {
                stream = new FileStream(name, FileMode.OpenOrCreate);
                bool dummy = stream.CanWrite;
                stream.Close();
                stream = null;
            }
            catch
            {
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }

            FileStream fs = null;
            try
            {
                fs = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                fs.Close();
                fs = null;
                return false;
            }
            catch
            {
                if (fs != null)
                    fs.Close();
                return true;
            }
        }
    }
}
