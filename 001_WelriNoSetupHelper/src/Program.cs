/*
 * Entry point that hides its own console window, then passes the first argument to InstallerLogic
 * as an install or uninstall command, returning 0 on success and -1 on any failure. The console
 * title is set first because hiding looks the window up by that title. Any exception, including
 * one from too few arguments, is logged to TempFileLog and becomes the exit code.
 */
using System;

namespace WelriNoSetupHelper
{
    class Program
    {
        const string INSTALL_COMMAND = "INSTALL";
        const string UNINSTALL_COMMAND = "UNINSTALL";
        const string CONSOLE_TITLE = "INFRA - instalacja";

        static int Main(string[] args)
        {                    
            try
            {
                Console.Title = CONSOLE_TITLE;
                try
                {                    
                    // A failure to hide the window is logged and does not stop the installation.
                    WinAPI.SetConsoleVisibility(Console.Title, false);
                }
                catch (Exception err)
                {
                    TempFileLog.Instance.Log(err.ToString());
                    TempFileLog.Instance.Log("Instalacja kontynuowana.");
                }
                // Arguments are positional: INSTALL needs four more, UNINSTALL two, and a missing
                // one throws IndexOutOfRangeException, handled below.
                string command = args[0];
                // The comparison is exact and case-sensitive.
                if (command == INSTALL_COMMAND)
                {
                    string targetDir = args[1];
                    string updatesDir = args[2];
                    string versionDir = args[3];
                    string filetoUpdate = args[4];
                    
                    InstallerLogic logic = new InstallerLogic();
                    logic.DoInstall(targetDir, updatesDir, versionDir, filetoUpdate);
                }
                else if(command == UNINSTALL_COMMAND)
                {
                    string updatesDir = args[1];
                    string versionDir = args[2];
                    
                    InstallerLogic logic = new InstallerLogic();
                    logic.DoUninstall(updatesDir, versionDir);
                }
                else
                {
                    throw new ArgumentException("Nieznana komenda: " + command);
                }
            }
            catch (Exception err)
            {
                // Logging is guarded so that a logging failure cannot escape Main and replace the
                // -1 exit code.
                try
                {
                    TempFileLog.Instance.Log(err.ToString());
                    TempFileLog.Instance.Log("Instalacja przerwana!");
                }
                catch { }
                return -1;
            }

            return 0;
        }      
    }
}
