/*
 * Reads, writes and deletes files under Application.persistentDataPath using relative paths. Paths
 * are first normalized to forward slashes, and WriteFile creates any missing parent folders
 * through AssureDir before writing. Read and write failures come back as null or false rather than
 * as exceptions.
 */
using UnityEngine;
using System;
using System.IO;
using U2D.Mgrs.Log;
using U2D.DesignPattern;

namespace U2D.Util
{
    public class LocalFileUtil
    {
        /// <summary>
        /// Turns backslashes into slashes and drops one trailing slash, so a\b\ becomes a/b while
        /// a// becomes a/. The input string is returned as is when nothing changed.
        /// </summary>
        private static string Normalize(string src)
        {
            if (src == null)
            {
                return null;
            }

            bool modified = false;
            char[] chars = src.ToCharArray();
            int index = 0;
            for (; index < chars.Length; ++index)
            {
                if (chars[index] == '\\')
                {
                    chars[index] = '/';
                    modified = true;
                }
            }

            if (index > 0 && chars[index - 1] == '/')
            {
                --index;
                modified = true;
            }

            if (!modified)
            {
                return src;
            }

            return new String(chars, 0, index);
        }

		/// <summary>
		/// 确保文件夹清单中的所有文件夹是存在的
		/// </summary>
		/// <param name="filePath">文件夹清单</param>
		/// <returns>true表示不存在的文件夹已经被重新创建, false表示创建失败</returns>
        public static bool AssureDir(string filePath)
        {
            filePath = Normalize(filePath);
            if (filePath == null)
            {
                return false;
            }
            string[] dirs = filePath.Split('/');
            string tmp = string.Empty;
            try
            {
                for (int i = 0; i < dirs.Length; i++)
                {
                    // Empty segments from leading, doubled or trailing slashes are skipped.
                    if (dirs[i].CompareTo(string.Empty) == 0)
                    {
                        continue;
                    }

                    // Each level is created in turn, so save/slot1 creates save and then
                    // save/slot1.
                    tmp = tmp + "/" + dirs[i];
                    string dir = Application.persistentDataPath + "/" + tmp;
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // Folders created before the failure stay in place.
                Singleton<LogManager>.Instance.LogError(string.Format("无法创建文件夹{0}", filePath));
                return false;
            }
        }

        public static byte[] ReadFile(string fileName)
        {
            if (fileName == null)
            {
                return null;
            }
            fileName = Normalize(fileName);
            try
            {
                return File.ReadAllBytes(Application.persistentDataPath + "/" + fileName);
            }
            catch (Exception)
            {
                // Any failure, including a missing file, returns null.
                return null;
            }
        }

        public static bool WriteFile(string fileName, byte[] bs)
        {
            if (fileName == null || bs == null)
            {
                return false;
            }
            fileName = Normalize(fileName);

            int index = fileName.LastIndexOf('/');
            // A name without a slash is written directly in the persistent data folder, with no
            // folder check.
            if (index >= 0)
            {
                string dir = fileName.Substring(0, index);
                if (!AssureDir(dir))
                {
                    return false;
                }
            }

            try
            {
                File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, bs);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void DeleteFile(string fileName)
        {
            if (fileName == null)
            {
                return;
            }
            // Unlike in the other methods, this path is not normalized, and exceptions from
            // File.Delete are not caught.
            fileName = Application.persistentDataPath + "/" + fileName;
            File.Delete(fileName);
        }
	}
}
