/*
 * Reads configuration files, trying three sources in order: fileName as a direct file path, then
 * streamingAssetsPath/etc/ with the suffix appended, then a Resources asset named fileName without
 * the suffix. ReadCsvConfig returns the text parsed by CsvHelper.TryParse into a Hashtable, while
 * ReadTxtConfig returns the raw text. A source that is missing, unreadable or yields null moves
 * the search on to the next one. Null comes back when all three fail.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using System.IO;

namespace U2D.Mgrs
{
    public class ReadFileMgr
    {
        public ReadFileMgr()
        {
        }

        public static Hashtable TryReadFromLocal(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }
            FileStream fs = null;
            StreamReader sr = null;
            Hashtable content = null;
            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                if (fs == null)
                {
                    return null;
                }
                // A StreamReader given an encoding still detects a byte order mark and drops it,
                // so the text re-encoded below reaches the parser without one.
                sr = new StreamReader(fs, Encoding.UTF8);
                string sContent = sr.ReadToEnd();
                sr.Close();
                // An empty file counts as absent and lets ReadCsvConfig fall through to the next
                // source.
                if (sContent == null || sContent.Length == 0)
                {
                    return null;
                }
                var buffer = Encoding.UTF8.GetBytes(sContent);
                content = Util.CsvHelper.TryParse(buffer);
            }
            catch (Exception e)
            {
                // Read and parse errors are logged and swallowed; content is still null then, so
                // the caller tries its next source.
                Debug.Log(string.Format("Exception happen in ReadFile{0}.", e.Message));
            }
            finally
            {
                if (sr != null)
                    sr.Close();
                if (fs != null)
                    fs.Close();
            }
            return content;
        }

        public static Hashtable ReadCsvConfig(string fileName, string subfix)
        {
            Hashtable res;
            // The || short-circuits, so the streaming assets path is tried only when the direct
            // path gives null.
            if((res = TryReadFromLocal(fileName)) != null 
				|| (res = TryReadFromLocal(Application.streamingAssetsPath + "/etc/" + fileName + subfix)) != null){
				return res;
			}
				
            var textAsset = Resources.Load(fileName) as TextAsset;
            if (textAsset == null)
            {
                return null;
            }
            try
            {
                // The parse result is computed before the finally block unloads the asset.
                return Util.CsvHelper.TryParse(textAsset.bytes);
            }
            finally
            {
                Resources.UnloadAsset(textAsset);
            }
        }


        public static string ReadTxtConfig(string fileName, string subfix)
        {
            string res;
            if((res = TryReadTxtFromLocal(fileName)) != null
				|| (res = TryReadTxtFromLocal(Application.streamingAssetsPath + "/etc/" + fileName + subfix)) != null){
				return res;
			}
				
            var textAsset = Resources.Load(fileName) as TextAsset;
            if (textAsset == null)
            {
                return null;
            }
            try
            {
                return textAsset.text;
            }
            finally
            {
                Resources.UnloadAsset(textAsset);
            }
        }

        public static string TryReadTxtFromLocal(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }
            FileStream fs = null;
            StreamReader sr = null;
            string content = null;
            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                if (fs == null)
                {
                    return null;
                }
                sr = new StreamReader(fs, Encoding.UTF8);                
                // Unlike TryReadFromLocal, an empty file is returned as read rather than turned
                // into null, so ReadTxtConfig stops at it.
                content = sr.ReadToEnd();
            }
            catch (Exception e)
            {
                Debug.Log(string.Format("Exception happen in ReadFile{0}.", e.Message));
            }
            finally
            {
                if (sr != null)
                    sr.Close();
                if (fs != null)
                    fs.Close();
            }
            return content;
        }
    }
}
