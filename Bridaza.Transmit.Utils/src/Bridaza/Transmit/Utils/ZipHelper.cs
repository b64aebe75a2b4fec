/*
 * Packs files into a zip archive and unpacks an archive into a folder using SharpZipLib, reporting
 * each outcome as a ResultInfo and logging any exception. Zipping stores each file under its bare
 * name and numbers names that repeat. Unzipping recreates the archive's folders below a root and
 * numbers files whose target already exists. It also rejects, through IsInsideFolder, any entry
 * whose resolved path falls outside the root. Both directions copy data in BUFFER_SIZE chunks, and
 * unzipping returns the written file paths in Data.
 */
using System;
using System.IO;
using System.Collections.Generic;

using log4net;

using ICSharpCode.SharpZipLib.Zip;

namespace Bridaza.Transmit.Utils
{
    public class ZipHelper
    {
        private static ILog log = LogManager.GetLogger(typeof(ZipHelper));

        /// <summary>
        /// Chunk size for both copy loops and the write buffer size of extracted files.
        /// </summary>
        private const int BUFFER_SIZE = 1024;

        /// <summary>
        /// 压缩文件（获取源文件inputFileFullNameList，压缩存放到targetZipFileFullName，压缩等级compressionLevel）
        /// </summary>
        /// <param name="sourceFileFullNameList">包含源文件全名的List</param>
        /// <param name="targetZipFileFullName">压缩后存放的目标zip文件全名</param>
        /// <param name="compressionLevel">压缩等级,0~9之间</param>
        /// <returns></returns>
        public static Model.ResultInfo ZipFile(List<string> sourceFileFullNameList, string targetZipFileFullName, int compressionLevel)
        {
            // Every source is checked before the target is opened, so a missing file fails the
            // call without creating or truncating the zip. An empty list passes the check and
            // yields an archive with no entries.
            Model.ResultInfo result = new Model.ResultInfo();

            foreach (string fileName in sourceFileFullNameList)
            {
                if (!File.Exists(fileName))
                {
                    result.Success = false;
                    result.FailReason = string.Format("找不到文件{0}", fileName);
                    return result;
                }
            }

            try
            {
                // Create truncates a file already at this path, so nothing of it stays after the
                // new archive ends.
                using (FileStream s = new FileStream(targetZipFileFullName, FileMode.Create, FileAccess.ReadWrite))
                {
                    using (ZipOutputStream zipStream = new ZipOutputStream(s))
                    {
                        // With Zip64 off, sizes are held to the classic format's limits, and
                        // SharpZipLib throws when they are exceeded. A level the deflater rejects
                        // also throws; both end in the catch as a failed result.
                        zipStream.UseZip64 = UseZip64.Off;
                        zipStream.SetLevel(compressionLevel);//压缩等级,0~9

                        //记录文件列表和重复次数
                        Dictionary<string, int> fileNames = new Dictionary<string, int>();

                        //待压缩文件列表List
                        foreach (string fullFileName in sourceFileFullNameList)
                        {
                            // Only the file name becomes the entry name, so folder structure is
                            // dropped and same-named files from different folders collide. In this
                            // code fileNameWithoutExt holds the name with its extension, and
                            // entryName holds it without. Keys compare case-sensitively, so
                            // "A.txt" and "a.txt" are both kept unchanged.
                            string attachTypExtension = Path.GetExtension(fullFileName); //扩展名
                            string fileNameWithoutExt = Path.GetFileName(fullFileName);  //包含扩展名

                            string entryName = Path.GetFileNameWithoutExtension(fullFileName);  //不包含扩展名
                            string zipEntryName = fileNameWithoutExt;

                            //如果有重复文件名，压缩时重命名
                            if (fileNames.ContainsKey(fileNameWithoutExt))
                            {
                                // Duplicate names are numbered from 1: a second "a.txt" becomes
                                // "a(1).txt" and a third "a(2).txt". The counter starts at 0 on
                                // the first occurrence. A number whose name is already taken is
                                // skipped, and the generated name is recorded like a real one.
                                do
                                {
                                    fileNames[fileNameWithoutExt]++;
                                    zipEntryName = string.Format("{0}({1}){2}", entryName, fileNames[fileNameWithoutExt], attachTypExtension);
                                } while (fileNames.ContainsKey(zipEntryName));
                                // A generated name gets its own counter, so a later real file with
                                // that name is renumbered in turn. Sources a.txt, a.txt and
                                // a(1).txt give the entries a.txt, a(1).txt and a(1)(1).txt.
                                fileNames[zipEntryName] = 0;
                            }
                            else
                            {
                                fileNames[fileNameWithoutExt] = 0;
                            }

                            using (FileStream fs = new FileStream(fullFileName, FileMode.Open, FileAccess.Read))
                            {
                                ZipEntry packageZipEntry = new ZipEntry(zipEntryName);
                                // Bytes written after PutNextEntry belong to this entry until the
                                // next PutNextEntry or Close.
                                zipStream.PutNextEntry(packageZipEntry);

                                byte[] buffer = new byte[BUFFER_SIZE];
                                long readBufferLen = 0;
                                long bigFileLength = fs.Length;

                                // If Read returns 0 before fs.Length is reached (the file shrank),
                                // the loop ends with what was read.
                                while (readBufferLen < bigFileLength)
                                {
                                    int len = fs.Read(buffer, 0, BUFFER_SIZE);
                                    if (len == 0)
                                    {
                                        break;
                                    }
                                    readBufferLen += len;
                                    zipStream.Write(buffer, 0, len);
                                }
                            }
                        }

                        zipStream.Flush();
                        // Close finishes the archive by writing the zip central directory; before
                        // that the file is not a complete zip.
                        zipStream.Close();
                    }
                }

                result.Success = true;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.FailReason = ex.Message;
                log.Error(ex.Message + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// 压缩文件（只有一个源文件）
        /// </summary>
        /// <param name="sourceFileFullName"></param>
        /// <param name="targetZipFileFullName"></param>
        /// <returns></returns>
        public static Model.ResultInfo ZipFile(string sourceFileFullName, string targetZipFileFullName)
        {
            List<string> sourceFileFullNameList = new List<string>();
            sourceFileFullNameList.Add(sourceFileFullName);

            // The one-file overload always compresses at level 9.
            return ZipFile(sourceFileFullNameList, targetZipFileFullName, 9);
        }

        /// <summary>
        /// 解压缩
        /// </summary>
        /// <param name="zippedFileFullName">要解压的压缩包文件全名</param>
        /// <param name="unzipFileRootPath">解压到根目录</param>
        public static Model.ResultInfo UnzipFile(string zippedFileFullName, string unzipFileRootPath)
        {
            Model.ResultInfo result = new Model.ResultInfo();
            List<string> unzipAttachFiles = new List<string>();

            if (!File.Exists(zippedFileFullName))
            {
                result.Success = false;
                result.FailReason = "未找到文件" + zippedFileFullName;
                return result;
            }

            // Output paths are built by concatenation with backslashes, so the root gets a
            // trailing one. The root is created before the try, so a failure there reaches the
            // caller as an exception rather than as a failed result.
            if (unzipFileRootPath.EndsWith(@"\") == false)
                unzipFileRootPath += @"\";
            if (!Directory.Exists(unzipFileRootPath))
            {
                Directory.CreateDirectory(unzipFileRootPath);
            }

            try
            {
                using (ZipInputStream s = new ZipInputStream(File.Open(zippedFileFullName, FileMode.Open, FileAccess.Read)))
                {
                    ZipEntry theEntry;
                    // Once GetNextEntry has advanced, reading s returns that entry's decompressed
                    // bytes until the entry ends.
                    while ((theEntry = s.GetNextEntry()) != null)
                    {
                        // For the entry "docs/a.txt", directoryName is "docs", attachFileName is
                        // "a.txt" and fileNameWithoutExtension2 is "a"; for a top-level entry
                        // directoryName is empty.
                        string directoryName = Path.GetDirectoryName(theEntry.Name).Replace('/', '\\');  //附件集名
                        string attachFileName = Path.GetFileName(theEntry.Name);                         //附件名

                        string fileNameWithoutExtension2 = Path.GetFileNameWithoutExtension(theEntry.Name).Replace('/', '\\');  //附件名不含扩展名

                        // For a directory entry such as "docs/", GetDirectoryName gives "docs",
                        // and the folder is created under the root once it passes the containment
                        // check.
                        if (theEntry.IsDirectory == true)
                        {
                            //针对目录的处理方式：直接就地创建
                            if (!IsInsideFolder(unzipFileRootPath, unzipFileRootPath + directoryName))
                            {
                                throw new IOException(string.Format("压缩包条目{0}超出解压目录", theEntry.Name));
                            }
                            Directory.CreateDirectory(unzipFileRootPath + directoryName);
                        }
                        else
                        {
                            string newFileFullName = unzipFileRootPath + theEntry.Name.Replace('/', '\\');

                            // An existing file is never overwritten. In the entry's folder, a.txt
                            // becomes a(1).txt, then a(2).txt, and so on until a free name turns
                            // up.
                            if (File.Exists(newFileFullName))
                            {
                                int no = 1;
                                while (File.Exists(newFileFullName))
                                {
                                    //如果有重复文件名，解压时重命名
                                    string newFileName = fileNameWithoutExtension2 + string.Format("({0})", no++) + Path.GetExtension(newFileFullName);
                                    newFileFullName = unzipFileRootPath + directoryName + @"\" + newFileName;
                                }
                            }

                            // The check applies to the final name. An entry resolving outside the
                            // root, such as "../x.txt", aborts the whole extraction through the
                            // catch, leaving files already written on disk and Data unset.
                            if (!IsInsideFolder(unzipFileRootPath, newFileFullName))
                            {
                                throw new IOException(string.Format("压缩包条目{0}超出解压目录", theEntry.Name));
                            }

                            // An archive need not hold an entry for each folder, so the file's own
                            // folder is created here.
                            Directory.CreateDirectory(Path.GetDirectoryName(newFileFullName));
                            // WriteThrough asks the operating system to write through its cache
                            // rather than holding the data there.
                            using (FileStream fileStream = new FileStream(newFileFullName, FileMode.Create, FileAccess.Write, FileShare.None, BUFFER_SIZE, FileOptions.WriteThrough))
                            {
                                byte[] data = new byte[BUFFER_SIZE];
                                int contentLength = 4096;
                                while (true)
                                {
                                    // Read returns 0 at the end of the current entry, not of the
                                    // archive, so only this loop ends.
                                    contentLength = s.Read(data, 0, data.Length);

                                    if (contentLength > 0)
                                    {
                                        fileStream.Write(data, 0, contentLength);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }

                            //处理结果集
                            unzipAttachFiles.Add(newFileFullName);
                        }
                    }
                }

                // Data holds the full paths of extracted files in archive order, under any new
                // names given them; directory entries are not listed.
                result.Success = true;
                result.Data = unzipAttachFiles;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.FailReason = ex.Message;
                log.Error(ex.Message + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        /// <param name="rootPath">目录</param>
        /// <param name="fullName">待判断的路径</param>
        /// <returns></returns>
        private static bool IsInsideFolder(string rootPath, string fullName)
        {
            // Both paths are resolved with GetFullPath, which removes "." and "..", and both end
            // in a separator before the prefix test. That rejects a sibling sharing the prefix:
            // root C:\out\ against target C:\outside\x gives C:\outside\x\, which does not start
            // with C:\out\. The root itself passes, and case is ignored.
            string root = Path.GetFullPath(rootPath);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string target = Path.GetFullPath(fullName) + Path.DirectorySeparatorChar;
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
