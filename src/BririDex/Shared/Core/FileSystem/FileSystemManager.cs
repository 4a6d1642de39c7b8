using System.Collections.Generic;
using System.IO;
using System.Linq;
using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Core.FileSystem
{
    public class FileSystemManager
    {
        /// <summary>
        /// The files of a folder that match sFileSpec (wildcards * and ?) and not sExcludeSpec,
        /// by name; an empty list when the folder doesn't exist.
        /// </summary>
        public List<FileInfo> GetFolderFileList(string sFolder, string sFileSpec = "*", string sExcludeSpec = null)
        {
            Logger.Trace("[FileSystemManager:GetFolderFileList] sFolder=" + sFolder + " sFileSpec=" + sFileSpec);

            var oFiles = new List<FileInfo>();
            var oFolder = new DirectoryInfo(sFolder);
            if (oFolder.Exists)
            {
                oFiles = oFolder.GetFiles(sFileSpec ?? "*").OrderBy(f => f.Name).ToList();
                if (string.IsNullOrEmpty(sExcludeSpec) == false)
                {
                    var oExcluded = new HashSet<string>(oFolder.GetFiles(sExcludeSpec).Select(f => f.FullName));
                    oFiles.RemoveAll(f => oExcluded.Contains(f.FullName));
                }
            }

            return oFiles;
        }
    }
}
