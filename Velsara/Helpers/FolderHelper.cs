/*
 * Empties an existing folder of its top-level files and leaves subfolders in place, or creates the
 * folder when it is missing.
 */
using System.IO;

namespace Velsara.Helpers
{
	public static class FolderHelper
	{
        public static void ClearOrCreateFolder(string path)
		{
            var dirInfo = new DirectoryInfo(path);
            if (dirInfo.Exists)
            {
                foreach (var file in dirInfo.EnumerateFiles())
                {
                    file.Delete();
                }

                return;
            }

		    dirInfo.Create();
		}
	}
}
