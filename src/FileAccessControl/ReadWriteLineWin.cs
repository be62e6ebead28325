using System.IO;
using System.Text;

namespace FileAccessControl
{
    public class ReadWriteLineWin
    {
        public ReadWriteLineWin()
        {
        }

        /// <summary>
        /// Returns the file's lines, or null if it cannot be opened or read; an empty file gives an
        /// empty array.
        /// </summary>
        public static string[] FileRead(string filename)
        {
            int line;
            // ファイル取得用変数
            string buf;
            // 取得ファイルサイズ設定（大きすぎるか？）
            string[] fileBuf = new string[2000];
            // 取得結果出力用変数
            string[] retdata;

            FileStream	fs;
            StreamReader sr;
            try
            {
                fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                // Read in the system ANSI code page; FileWrite writes with the StreamWriter
                // default (UTF-8) instead.
                sr = new StreamReader(fs, Encoding.Default);
            }
            catch
            {
                return null;
            }

            // ファイル終わりまで１行ずつ読み込む
            line = 0;
            try
            {
                while((buf = sr.ReadLine()) != null)
                {
                    fileBuf[line] = buf;
                    line++;
                }
            }
            catch
            {
                return null;
            }

            // 本当に必要なサイズに合わせなおす
            sr.Close();
            // Copies only the lines that were read, so callers never see the unused slots.
            retdata = new string[line];
            for(int i=0;i<line;i++)
                retdata[i] = fileBuf[i];

            return retdata;
        }

        /// <summary>
        /// Overwrites the file. Each string is written as it is with no line break added, so
        /// callers must include their own newlines.
        /// </summary>
        public static bool FileWrite(string[] outputStr, string filename)
        {
            FileStream fs;
            StreamWriter sw;
            try
            {
                fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
                sw = new StreamWriter(fs);
            }
            catch
            {
                return false;
            }

            try
            {
                for(int i=0;i<outputStr.Length;i++)
                    sw.Write(outputStr[i]);
            }
            catch
            {
                return false;
            }

            sw.Close();
            return true;
        }

        /// <summary>
        /// Appends in the system ANSI code page, matching FileRead and not FileWrite.
        /// </summary>
        public static bool FileWriteAppend(string[] outputStr, string filename)
        {
            FileStream fs;
            StreamWriter sw;
            try
            {
                fs = new FileStream(filename, FileMode.Append, FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.Default);
            }
            catch
            {
                return false;
            }

            try
            {
                for(int i=0;i<outputStr.Length;i++)
                    sw.Write(outputStr[i]);
            }
            catch
            {
                return false;
            }

            sw.Close();
            return true;
        }
    }
}
