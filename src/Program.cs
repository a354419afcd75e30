/*
 * Launches an executable in the same folder, naming it after this launcher's own file name and
 * asking for elevation on newer Windows. CheckFileName fills the shared static fields os_KBN and
 * appPath, and StartProcess reads them, so it only runs after that check succeeds.
 */
using System;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Reflection;
using System.IO;

namespace AdminAct
{
    class Program
    {
        // 要実行アプリケーション
        private static string myFullPath = Assembly.GetExecutingAssembly().Location;
        private static string myName  = Path.GetFileName(myFullPath);
        /// <summary>
        /// Keeps the trailing separator, so a file name can be appended directly.
        /// </summary>
        private static string myPath  = myFullPath.Substring(0, myFullPath.Length - myName.Length);
        private static string appPath = "";
        private static bool   os_KBN = false;

        static void Main (string[] args)
        {
            if ( CheckFileName() )
            {
                StartProcess();
            }
        }

        /// <summary>
        /// ファイルチェック
        /// システム情報取得
        /// </summary>
        private static bool CheckFileName()
        {
            // システム情報の取得
            OperatingSystem os = Environment.OSVersion;

            if ( os.Platform == PlatformID.Win32NT )
            {
                if ( os.Version.Major > 5 )
                    os_KBN = true;
            }


            // Case-sensitive on the leading lowercase "a"; any other name exits without launching.
            if ( ! Regex.IsMatch( myName, "^a.*.exe$", RegexOptions.Singleline ) )
            {
                return false;
            }

            // Example: "aTool[x64].exe" becomes "atool[x64].exe", then "tool[x64]", then "tool",
            // giving myPath + "tool.exe".
            string tempFname = myName.ToLower();

            if ( tempFname.Substring(0, 1) == "a" )
                tempFname = tempFname.Substring( 1, tempFname.Length-1 );

            tempFname = tempFname.Replace(".exe","");

            // The > 0 test leaves a bracket at position 0 in place.
            if ( tempFname.IndexOf("[") > 0 )
                tempFname = tempFname.Substring(0, tempFname.IndexOf("["));

            if ( tempFname.IndexOf("(") > 0 )
                tempFname = tempFname.Substring(0, tempFname.IndexOf("("));

            appPath = myPath + tempFname + ".exe";


            return true;
        }

        /// <summary>
        /// 対象のアプリケーションを起動する
        /// </summary>
        private static void StartProcess()
        {
            // Any start failure, including a declined elevation prompt, is swallowed, so the
            // launcher exits silently.
            try
            {
                // 要実行ファイル情報
                ProcessStartInfo psInfo = new ProcessStartInfo();
                psInfo.UseShellExecute = true;
                psInfo.FileName = appPath;

                // OSがVista以降の場合は管理者権限に昇格して起動する
                if ( os_KBN )
                {
                    psInfo.Verb = "runas";
                }


                // The launcher closes its handle without waiting for the target to exit.
                Process cExec = Process.Start( psInfo );

                // プロセス切り離し
                cExec.Close();
            }
            catch
            {

            }
        }

    }
}
